/*
 * Event for a progress report on a device's firmware update. It holds the previous and the current
 * progress objects side by side, with device id, external id and name. Both progress objects are
 * hidden from the serializers, and two parallel sets of read-through properties flatten them into
 * Old-prefixed and plain fields, so consumers can compare before and after in one payload.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareUpdateProgressReportedEvent : DomainEventBase<FirmwareUpdateProgressReportedEvent>
    {
        public FirmwareUpdateProgressReportedEvent(Guid deviceId, string externalId, string name, FirmwareUpdateProgress oldFirmwareUpdateProgress, FirmwareUpdateProgress firmwareUpdateProgress)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            Name = name;
            // When no earlier progress is given, the current one stands in, so the Old-prefixed
            // properties never read a null reference. For example, a first report at Progress 10
            // with a null old value serializes OldProgress as 10 as well, and the same holds for
            // every other Old-prefixed field.
            OldFirmwareUpdateProgress = oldFirmwareUpdateProgress ?? firmwareUpdateProgress;
            FirmwareUpdateProgress = firmwareUpdateProgress;
        }

        public Guid DeviceId { get; }
        public string ExternalId { get; }
        public string Name { get; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public FirmwareUpdateProgress OldFirmwareUpdateProgress { get; }
        /// <summary>
        /// Both sets read live objects. If the caller passes one instance as old and new, both sets
        /// return the same values.
        /// </summary>
        public Guid OldFirmwareInfoId => OldFirmwareUpdateProgress.FirmwareInfoId;
        public string OldVersionNumber => OldFirmwareUpdateProgress.VersionNumber;
        public short OldProgress => OldFirmwareUpdateProgress.Progress;
        public DateTimeOffset OldUpdateStartedDate => OldFirmwareUpdateProgress.UpdateStartedDate;
        public DateTimeOffset OldUpdateDate => OldFirmwareUpdateProgress.UpdateDate;
        public DateTimeOffset? OldUpdateCompletedDate => OldFirmwareUpdateProgress.UpdateCompletedDate;
        public FirmwareUpdateStatus OldStatus => OldFirmwareUpdateProgress.Status;

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public FirmwareUpdateProgress FirmwareUpdateProgress { get; }
        public Guid FirmwareInfoId => FirmwareUpdateProgress.FirmwareInfoId;
        public string VersionNumber => FirmwareUpdateProgress.VersionNumber;
        public short Progress => FirmwareUpdateProgress.Progress;
        public DateTimeOffset UpdateStartedDate => FirmwareUpdateProgress.UpdateStartedDate;
        public DateTimeOffset UpdateDate => FirmwareUpdateProgress.UpdateDate;
        public DateTimeOffset? UpdateCompletedDate => FirmwareUpdateProgress.UpdateCompletedDate;
        public FirmwareUpdateStatus Status => FirmwareUpdateProgress.Status;

    }
}
