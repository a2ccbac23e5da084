/*
 * Event with the same shape as the firmware-added event. It wraps the deleted firmware info
 * entity, hides it from both serializers and exposes its id, file name, version and hash strings
 * through read-through properties.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareDeletedEvent : DomainEventBase<FirmwareDeletedEvent>
    {
        public FirmwareDeletedEvent(FirmwareInfo firmwareInfo)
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
