/*
 * Stores a named file entry for a device with file and thumbnail paths, a long key and creation
 * tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class IsoEF : ITrackCreated
    {
        [Key]
        public long IsoId { get; set; }

        public Guid DeviceId { get; set; }

        /// <summary>
        /// The name and both paths default to the text None rather than to null or an empty string.
        /// </summary>
        [Column(TypeName = "nvarchar(1028)")]
        public string IsoName { get; set; } = "None";

        [Column(TypeName = "nvarchar(1028)")]
        public string IsoFilePath { get; set; } = "None";

        [Column(TypeName = "nvarchar(1028)")]
        public string IsoThumbnailPath { get; set; } = "None";

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }
    }
}
