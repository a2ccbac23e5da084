/*
 * Passes a publish command's firmware id and Swordfish id on to the publish service, with the base
 * class handling everything around the call.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class PublishFirmwareCommandHandler :
    TransactedCommandHandlerBase<PublishFirmwareCommand>
{
    private readonly IPublishFirmwareService _publishFirmwareService;

    public PublishFirmwareCommandHandler(IPublishFirmwareService publishFirmwareService, ITransactedCommandHandlerDependencies baseDependencies) : 
        base(baseDependencies)
    {
        _publishFirmwareService = publishFirmwareService;
    }

    protected override void HandleInternal(PublishFirmwareCommand command)
    {
        // The service receives the firmware id first and the Swordfish id second, which is the
        // reverse of the command's constructor order.
        _publishFirmwareService.PublishFirmware(command.FirmwareId, command.SwordfishId);
    }
}
