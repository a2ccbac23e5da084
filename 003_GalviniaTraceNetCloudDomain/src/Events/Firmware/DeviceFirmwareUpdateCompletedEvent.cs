/*
 * Event that carries a device id, an external id and a firmware update progress object. The
 * progress object is hidden from both Newtonsoft.Json and System.Text.Json, so the serialized
 * event stays flat: its values appear only through the get-only properties that read through to
 * it.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Events.Firmware
{
    public class DeviceFirmwareUpdateCompletedEvent : DomainEventBase<DeviceFirmwareUpdateCompletedEvent>
    {
        public DeviceFirmwareUpdateCompletedEvent(Guid deviceId, string externalId, FirmwareUpdateProgress firmwareUpdateProgress)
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
        /// These are computed on each read, so they show the progress object's state when the event
        /// is read or serialized. A null progress object makes each of them throw
        /// NullReferenceException.
        /// </summary>
        public Guid FirmwareInfoId => FirmwareUpdateProgress.FirmwareInfoId;
        public string VersionNumber => FirmwareUpdateProgress.VersionNumber;
        public short Progress => FirmwareUpdateProgress.Progress;
        public DateTimeOffset UpdateStartedDate => FirmwareUpdateProgress.UpdateStartedDate;
        public DateTimeOffset UpdateDate => FirmwareUpdateProgress.UpdateDate;
        public DateTimeOffset? UpdateCompletedDate => FirmwareUpdateProgress.UpdateCompletedDate;
        public FirmwareUpdateStatus Status => FirmwareUpdateProgress.Status;
    }
}
