/*
 * Records a dated link between a primary device and an associated device, with a start date, an
 * optional end date, and creation and update tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class DeviceAssociationEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public long Id { get; set; }

        /// <summary>
        /// Defaults to the UTC time at construction.
        /// </summary>
        public DateTimeOffset StartDate { get; set; } = DateTimeOffset.UtcNow;

        /// <summary>
        /// Nullable, so a link can be stored with no end date.
        /// </summary>
        public DateTimeOffset? EndDate { get; set; }

        public Guid PrimaryDeviceId { get; set; }

        public Guid AssociatedDeviceId { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
