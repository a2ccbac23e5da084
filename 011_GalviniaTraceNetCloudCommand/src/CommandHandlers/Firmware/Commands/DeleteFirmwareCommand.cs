/*
 * Carries the id of firmware to delete, settable after construction.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class DeleteFirmwareCommand : ICommand
{
    public Guid FirmwareId { get; set; }
}
