/*
 * Event with the same shape as the firmware-added and firmware-deleted events. It wraps an
 * uploaded firmware info entity that both serializers skip, and exposes its id, file name, version
 * and MD5 and SHA1 hash strings as flat read-through properties.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareUploadedEvent : DomainEventBase<FirmwareUploadedEvent>
    {
        public FirmwareUploadedEvent(FirmwareInfo firmwareInfo)
        {
            FirmwareInfo = firmwareInfo;
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public FirmwareInfo FirmwareInfo { get; }
        public Guid FirmwareInfoId => FirmwareInfo.FirmwareInfoId;
        public string FileName => FirmwareInfo.FileName;
        public string Version => FirmwareInfo.Version;
        public string MD5Hash => FirmwareInfo.MD5Hash;
        public string SHA1Hash => FirmwareInfo.SHA1Hash;

    }
}
