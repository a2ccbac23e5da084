/*
 * Maps which sensor sits on a device at a given sensor index, over a start date and an optional
 * end date, with creation and update tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class DeviceSensorMappingEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public long Id { get; set; }

        public int SensorIndex { get; set; }

        /// <summary>
        /// Foreign key with a SensorEF navigation property; DeviceId below has no navigation
        /// property.
        /// </summary>
        public Guid SensorId { get; set; }
        public virtual SensorEF Sensor { get; set; } 

        public Guid DeviceId { get; set; }

        public DateTimeOffset StartDate { get; set; }
        /// <summary>
        /// Nullable, so a mapping can be stored with no end date.
        /// </summary>
        public DateTimeOffset? EndDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
