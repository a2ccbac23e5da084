/*
 * Maps a named location with a Guid key, an optional terminate date, and creation and update
 * tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class LocationEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public Guid LocationId { get; set; }

        /// <summary>
        /// [Required] makes the column non-nullable, and the property has no default, so it starts
        /// as null until set.
        /// </summary>
        [Required]
        [Column(TypeName = "nvarchar(1028)")]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, so a location can be stored with no terminate date.
        /// </summary>
        public DateTimeOffset? TerminateDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
