/*
 * Maps a stored alarm event with a long key, a short external id, an alarm type and state kept as
 * strings, a device index and creation tracking through ITrackCreated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class AlarmEF : ITrackCreated
    {
        [Key]
        public long AlarmId { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string ExternalId { get; set; } = "";

        /// <summary>
        /// Defaults to the UTC time at construction, so a row built without an event date records
        /// when the object was created in memory.
        /// </summary>
        public DateTimeOffset EventDate { get; set; } = DateTimeOffset.UtcNow;

        [Column(TypeName = "nvarchar(48)")]
        public string AlarmType { get; set; } = "None";

        /// <summary>
        /// The property is int but the column is tinyint, which in SQL Server holds 0 to 255.
        /// </summary>
        [Column(TypeName = "tinyint")]
        public int DeviceIndex { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string AlarmState { get; set; } = "None";

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }
    }
}
