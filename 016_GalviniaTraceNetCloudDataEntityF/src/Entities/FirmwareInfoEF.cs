/*
 * Describes a firmware file by name, version, and MD5 and SHA1 hash strings, with a long row key,
 * a separate Guid id and creation tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class FirmwareInfoEF : ITrackCreated
    {
        [Key]
        public long Id { get; set; }

        /// <summary>
        /// Separate from the Id key; FirmwareUpdateProgressEF refers to firmware through a
        /// FirmwareInfoId value.
        /// </summary>
        public Guid FirmwareInfoId { get; set; }

        [Column(TypeName = "nvarchar(256)")]
        public string FileName { get; set; }

        /// <summary>
        /// Hashes are stored as text of up to 48 characters.
        /// </summary>
        [Column(TypeName = "nvarchar(48)")]
        public string MD5Hash { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string SHA1Hash { get; set; }

        [Column(TypeName = "nvarchar(80)")]
        public string Version { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

    }
}
