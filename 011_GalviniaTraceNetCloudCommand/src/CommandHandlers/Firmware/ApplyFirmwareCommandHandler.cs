/*
 * Applies firmware by passing the command's version and file name to the publish service. Unlike
 * the id-based publish handler, this one calls the service overload that takes these two strings.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class ApplyFirmwareCommandHandler :
    TransactedCommandHandlerBase<ApplyFirmwareCommand>
{
    private readonly IPublishFirmwareService _publishFirmwareService;

    public ApplyFirmwareCommandHandler(IPublishFirmwareService publishFirmwareService, ITransactedCommandHandlerDependencies baseDependencies) : 
        base(baseDependencies)
    {
        _publishFirmwareService = publishFirmwareService;
    }

    protected override void HandleInternal(ApplyFirmwareCommand command)
    {
        // Version comes first and file name second.
        _publishFirmwareService.PublishFirmware(command.Version, command.FileName);
    }
}
