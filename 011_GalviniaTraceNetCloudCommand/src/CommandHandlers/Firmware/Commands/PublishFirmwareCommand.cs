/*
 * Immutable pair of ids, a Swordfish id and a firmware id, that PublishFirmwareCommandHandler
 * hands on to the publish service.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class PublishFirmwareCommand : ICommand
{
    public PublishFirmwareCommand(Guid swordfishId, Guid firmwareId)
    {
        SwordfishId = swordfishId;
        FirmwareId = firmwareId;
    }

    public Guid SwordfishId { get; }

    public Guid FirmwareId { get; }
}
