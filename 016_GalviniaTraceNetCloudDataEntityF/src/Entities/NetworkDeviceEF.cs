/*
 * Maps a network device with a required type, a name, an availability flag, an optional location,
 * a firmware version and date, and creation and update tracking. ControllerEF rows point at it
 * through NetworkDeviceId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class NetworkDeviceEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public Guid NetworkDeviceId { get; set; }

        [Required]
        [Column(TypeName = "nvarchar(32)")]
        public string DeviceType { get; set; }

        [Column(TypeName = "nvarchar(1028)")]
        public string Name { get; set; } = "";

        public bool IsAvailable { get; set; } = true; 

        /// <summary>
        /// Nullable, so a device can be stored with no location.
        /// </summary>
        public Guid? LocationId { get; set; }
        public virtual LocationEF Location { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }

        /// <summary>
        /// A nullable date, while FirmwareVersion defaults to an empty string.
        /// </summary>
        public DateTimeOffset? FirmwareDate { get; set; }

        [Column(TypeName = "nvarchar(1028)")]
        public string FirmwareVersion { get; set; } = "";
    }
}
