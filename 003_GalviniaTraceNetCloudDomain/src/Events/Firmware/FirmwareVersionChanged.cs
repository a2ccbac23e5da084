/*
 * Event for a change in a device's firmware version. It holds a controller id, external id, device
 * name and the previous and new version strings. Every value is a plain get-only property set once
 * in the constructor, with no entity references, so all of them serialize directly.
 */
namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareVersionChanged : DomainEventBase<FirmwareVersionChanged>
    {
        public FirmwareVersionChanged(Guid controllerId, string externalId, string deviceName, string previousFirmwareVersion, string newFirmwareVersion)
        {
            ControllerId = controllerId;
            ExternalId = externalId;
            DeviceName = deviceName;
            PreviousFirmwareVersion = previousFirmwareVersion;
            NewFirmwareVersion = newFirmwareVersion;
        }

        public Guid ControllerId { get; }
        public string ExternalId { get; }
        public string DeviceName { get; }
        public string PreviousFirmwareVersion { get; }
        public string NewFirmwareVersion { get; }
    }
}
