/*
 * Event for the start of a firmware update on a device. It records the device id, external id,
 * name and the version reported before the update as plain strings. The new progress object is
 * hidden from the serializers and flattened into read-through properties that describe the update
 * being started.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class FirmwareUpdateStartedEvent : DomainEventBase<FirmwareUpdateStartedEvent>
    {
        public FirmwareUpdateStartedEvent(Guid deviceId, string externalId, string name, string currentFirmwareVersion, FirmwareUpdateProgress newFirmwareUpdateProgress)
        {
            DeviceId = deviceId;
            ExternalId = externalId;
            Name = name;
            CurrentFirmwareVersion = currentFirmwareVersion;
            NewFirmwareUpdateProgress = newFirmwareUpdateProgress;
        }

        public Guid DeviceId { get; }
        public string ExternalId { get; }
        public string Name { get; }
        /// <summary>
        /// Stored as given and independent of the progress object. VersionNumber below comes from
        /// NewFirmwareUpdateProgress, so the pair gives the from and to versions.
        /// </summary>
        public string CurrentFirmwareVersion { get; }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public FirmwareUpdateProgress NewFirmwareUpdateProgress { get; }
        /// <summary>
        /// These read NewFirmwareUpdateProgress on every access, and a null object passed to the
        /// constructor throws here.
        /// </summary>
        public Guid FirmwareInfoId => NewFirmwareUpdateProgress.FirmwareInfoId;
        public string VersionNumber => NewFirmwareUpdateProgress.VersionNumber;
        public short Progress => NewFirmwareUpdateProgress.Progress;
        public DateTimeOffset UpdateStartedDate => NewFirmwareUpdateProgress.UpdateStartedDate;
        public DateTimeOffset UpdateDate => NewFirmwareUpdateProgress.UpdateDate;
        public DateTimeOffset? UpdateCompletedDate => NewFirmwareUpdateProgress.UpdateCompletedDate;
        public FirmwareUpdateStatus Status => NewFirmwareUpdateProgress.Status;

    }
}
