/*
 * Holds one reading for a device at a device index: its type, a double value with a unit, and the
 * time it occurred, with creation and update tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class LiveReadingEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public long LiveReadingId { get; set; }

        public Guid DeviceId { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string ReadingType { get; set; }
        public byte DeviceIndex { get; set; }

        /// <summary>
        /// A double with no column type given, so the provider's default floating-point mapping
        /// applies.
        /// </summary>
        public double Value { get; set; }

        [Column(TypeName = "nvarchar(32)")]
        public string Unit { get; set; } = "";

        /// <summary>
        /// Defaults to the UTC time at construction, so a reading built without a time is stamped
        /// with the moment the object was created.
        /// </summary>
        public DateTimeOffset OccurredAt { get; set; } = DateTimeOffset.UtcNow;

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }
        public DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
