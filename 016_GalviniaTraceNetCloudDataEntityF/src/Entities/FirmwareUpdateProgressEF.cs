using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Dalrevik;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class FirmwareUpdateProgressEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public long Id { get; set; }

        public Guid DeviceId { get; set; }

        public Guid FirmwareInfoId { get; set; }

        [Column(TypeName = "nvarchar(80)")]
        public string VersionNumber { get; set; }

        /// <summary>
        /// A short, so progress values range from -32768 to 32767.
        /// </summary>
        public short Progress { get; set; }

        public DateTimeOffset UpdateStartedDate { get; set; }

        /// <summary>
        /// Nullable, so a row can be stored before any completion date exists.
        /// </summary>
        public DateTimeOffset? UpdateCompletedDate { get; set; }

        /// <summary>
        /// No column type is given for this enum, so EF Core's default enum mapping applies.
        /// </summary>
        public EmbryxEnums.FirmwareUpdateStatus Status { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }

        /// <summary>
        /// The caller's updateStartedDate and the stored UpdateStartedDate go to the constructor as
        /// separate arguments, in that order, after VersionNumber and Progress; the stored value is
        /// passed unchanged.
        /// </summary>
        public FirmwareUpdateProgress ToDomainObject(DateTimeOffset updateStartedDate)
        {
            return new FirmwareUpdateProgress(VersionNumber, Progress, updateStartedDate, UpdateStartedDate, UpdateCompletedDate, Status, FirmwareInfoId);
        }
    }
}
