/*
 * Passes a firmware progress report to the recording service, which takes the progress value by
 * reference.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class RecordFirmwareUpdateProgressCommandHandler :
    TransactedCommandHandlerBase<RecordFirmwareUpdateProgressCommand>
{
    private readonly IRecordFirmwareUpdateProgressService _recordFirmwareUpdateProgressService;

    public RecordFirmwareUpdateProgressCommandHandler(
        IRecordFirmwareUpdateProgressService recordFirmwareUpdateProgressService, ITransactedCommandHandlerDependencies baseDependencies) :
        base(baseDependencies)
    {
        _recordFirmwareUpdateProgressService = recordFirmwareUpdateProgressService;
    }

    protected override void HandleInternal(RecordFirmwareUpdateProgressCommand command)
    {
        // A get-only property can't be passed by ref, so the value is first copied into a local.
        // Any change the service makes to that local is lost when this method returns, and the
        // command keeps its original value.
        var progress = command.Progress;
        _recordFirmwareUpdateProgressService.RecordProgress(
            command.ExternalId, command.Version, ref progress, command.NewStatus, command.UpdateTimestamp);
    }
}
