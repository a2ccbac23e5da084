/*
 * Event that wraps a firmware info entity. Both JSON serializers ignore the entity, and its id,
 * file name, version and two hash strings go out as flat read-through properties.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareAddedEvent : DomainEventBase<FirmwareAddedEvent>
    {
        public FirmwareAddedEvent(FirmwareInfo firmwareInfo)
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
