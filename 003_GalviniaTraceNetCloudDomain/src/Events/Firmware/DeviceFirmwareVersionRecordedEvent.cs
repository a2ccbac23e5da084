/*
 * Event with the same shape as the update-completed event: device id, external id and a progress
 * object that both JSON serializers ignore. The progress values are republished as flat
 * read-through properties, so a consumer sees the firmware id, version, status, progress and dates
 * without the entity type.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class DeviceFirmwareVersionRecordedEvent : DomainEventBase<DeviceFirmwareVersionRecordedEvent>
    {
        public DeviceFirmwareVersionRecordedEvent(Guid deviceId, string externalId, FirmwareUpdateProgress firmwareUpdateProgress)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            FirmwareUpdateProgress = firmwareUpdateProgress;
        }

        public Guid DeviceId { get; }
        public string ExternalId { get; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public FirmwareUpdateProgress FirmwareUpdateProgress { get; }
        /// <summary>
        /// The progress object is dereferenced on each access rather than copied at construction,
        /// so a progress object changed after construction changes what these return.
        /// </summary>
        public Guid FirmwareInfoId => FirmwareUpdateProgress.FirmwareInfoId;
        public string VersionNumber => FirmwareUpdateProgress.VersionNumber;
        public FirmwareUpdateStatus Status => FirmwareUpdateProgress.Status;
        public short Progress => FirmwareUpdateProgress.Progress;
        public DateTimeOffset UpdateStartedDate => FirmwareUpdateProgress.UpdateStartedDate;
        public DateTimeOffset UpdateDate => FirmwareUpdateProgress.UpdateDate;
        public DateTimeOffset? UpdateCompletedDate => FirmwareUpdateProgress.UpdateCompletedDate;
    }
}
