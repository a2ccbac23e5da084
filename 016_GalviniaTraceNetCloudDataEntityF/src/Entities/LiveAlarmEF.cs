/*
 * Holds an alarm for a device at a device index, with its type, its state and an event date.
 * Unlike AlarmEF, it refers to the device by Guid and implements both tracking interfaces.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class LiveAlarmEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public long LiveAlarmId { get; set; }

        public Guid DeviceId { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string AlarmType { get; set; }
        /// <summary>
        /// A byte here, while AlarmEF holds DeviceIndex as an int in a tinyint column.
        /// </summary>
        public byte DeviceIndex { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }
        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }
        public DateTimeOffset? LastUpdatedDate { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string AlarmState { get; set; } = "None";

        /// <summary>
        /// Defaults to the UTC time at construction.
        /// </summary>
        public DateTimeOffset EventDate { get; set; } = DateTimeOffset.UtcNow;
    }
}
