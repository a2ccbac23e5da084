/*
 * Event for the start of a firmware update on a Swordfish device behind a gateway. It holds ids,
 * names, the old and new version strings and the firmware image as a MemoryStream. The stream is
 * hidden from both serializers, and its bytes go out as a Base64 string.
 */
using System.Text.Json.Serialization;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class SwordfishFirmwareUpdateStartedEvent : DomainEventBase<SwordfishFirmwareUpdateStartedEvent>
    {
        public SwordfishFirmwareUpdateStartedEvent(Guid deviceId, string gatewayId, string name,
            string oldFirmwareVersion, string newFirmwareVersion, MemoryStream firmwareStream, string fileName)
        {
            DeviceId = deviceId;
            GatewayId = gatewayId;
            Name = name;
            OldFirmwareVersion = oldFirmwareVersion;
            NewFirmwareVersion = newFirmwareVersion;
            FirmwareStream = firmwareStream;
            FileName = fileName;
        }

        public string FileName { get; }
        public Guid DeviceId { get; }
        public string GatewayId { get; }
        public string Name { get; }
        public string OldFirmwareVersion { get; }
        public string NewFirmwareVersion { get; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public MemoryStream FirmwareStream { get; }
        /// <summary>
        /// ToArray copies the whole buffer whatever the stream's Position is, and the copy is
        /// Base64-encoded again on every read. For example, 3 bytes become 4 characters and 300
        /// bytes become 400, so large images cost a copy and an encoding each time the event is
        /// serialized.
        /// </summary>
        public string Firmware64bitString => Convert.ToBase64String(FirmwareStream.ToArray());
    }
}
