/*
 * Event for a changed completion date on a device's firmware update. It carries the device and
 * external ids and a progress object that both serializers ignore, plus a separately stored
 * completion date. The progress object's values are republished as flat read-through properties.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareUpdateCompletionDateChangedEvent : DomainEventBase<FirmwareUpdateCompletionDateChangedEvent>
    {
        public FirmwareUpdateCompletionDateChangedEvent(Guid deviceId, string externalId, FirmwareUpdateProgress updateProgress, DateTimeOffset updateCompletionDate)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            UpdateProgress = updateProgress;
            UpdateCompletionDate = updateCompletionDate;
        }
        public Guid DeviceId { get; }
        public string ExternalId { get; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public FirmwareUpdateProgress UpdateProgress { get; }
        /// <summary>
        /// Stored exactly as passed and not taken from UpdateProgress. The nullable
        /// UpdateCompletedDate below still reads the progress object, so both dates are serialized
        /// and can differ if the progress object holds another value or null.
        /// </summary>
        public DateTimeOffset UpdateCompletionDate { get; }
        public Guid FirmwareInfoId => UpdateProgress.FirmwareInfoId;
        public string VersionNumber => UpdateProgress.VersionNumber;
        public short Progress => UpdateProgress.Progress;
        public DateTimeOffset UpdateStartedDate => UpdateProgress.UpdateStartedDate;
        public DateTimeOffset UpdateDate => UpdateProgress.UpdateDate;
        public DateTimeOffset? UpdateCompletedDate => UpdateProgress.UpdateCompletedDate;
        public FirmwareUpdateStatus Status => UpdateProgress.Status;
    }
}
