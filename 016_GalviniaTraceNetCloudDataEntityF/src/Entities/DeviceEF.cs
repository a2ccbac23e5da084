/*
 * Maps a device row with a long row key and a separate Guid device id. It also holds a required
 * external id and serial number, a device type, a start date, an optional end date and creation
 * tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class DeviceEF : ITrackCreated
    {
        [Key]
        public long Id { get; set; }

        /// <summary>
        /// Required but not the key, so these attributes alone do not make DeviceId unique.
        /// </summary>
        [Required]
        public Guid DeviceId { get; set; }

        [Required]
        [Column(TypeName = "nvarchar(16)")]
        public string ExternalId { get; set; } = "";

        /// <summary>
        /// The column holds at most eight characters.
        /// </summary>
        [Required]
        [Column(TypeName = "nvarchar(8)")]
        public string SerialNumber { get; set; } = "" ;

        [Column(TypeName = "nvarchar(32)")]
        public string DeviceType { get; set; } = "";

        public DateTimeOffset StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }
    }
}
