/*
 * Holds an immutable record of a firmware update's version, progress, start, last update and
 * completion times, and its status.
 */
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Domain.Entities.Firmware
{
    public class FirmwareUpdateProgress
    {
        public FirmwareUpdateProgress(string versionNumber, 
            short progress, 
            DateTimeOffset updateStartedDate, 
            DateTimeOffset updateDate, 
            DateTimeOffset? updateCompletedDate, 
            FirmwareUpdateStatus status,
            Guid? firmwareInfoId = null!)
        {
            // A missing id becomes Guid.Empty, so FirmwareInfoId is never null. It cannot be told
            // apart from an explicitly passed empty id.
            FirmwareInfoId = firmwareInfoId ?? Guid.Empty;
            VersionNumber = versionNumber;
            Progress = progress;
            UpdateStartedDate = updateStartedDate;
            UpdateDate = updateDate;
            // Completion is nullable, so a running update can be recorded without a completion
            // time.
            UpdateCompletedDate = updateCompletedDate;
            Status = status;
        }

        public Guid FirmwareInfoId { get; }
        public string VersionNumber { get; }
        public short Progress { get; }
        public DateTimeOffset UpdateStartedDate { get; }
        public DateTimeOffset UpdateDate { get; }
        public DateTimeOffset? UpdateCompletedDate { get; }
        public FirmwareUpdateStatus Status { get; }
    }
}
