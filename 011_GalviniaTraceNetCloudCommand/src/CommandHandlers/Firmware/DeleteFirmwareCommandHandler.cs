/*
 * Deletes firmware by passing the command's firmware id straight to the delete service. The
 * handler holds no other state and adds no checks, so only the service decides what happens with
 * an unknown or unset id.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class DeleteFirmwareCommandHandler :
    TransactedCommandHandlerBase<DeleteFirmwareCommand>
{
    private readonly IDeleteFirmwareService _deleteFirmwareService;

    public DeleteFirmwareCommandHandler(IDeleteFirmwareService deleteFirmwareService, ITransactedCommandHandlerDependencies baseDependencies) : 
        base(baseDependencies)
    {
        _deleteFirmwareService = deleteFirmwareService;
    }

    protected override void HandleInternal(DeleteFirmwareCommand command)
    {
        _deleteFirmwareService.DeleteFirmware(command.FirmwareId);
    }
}
