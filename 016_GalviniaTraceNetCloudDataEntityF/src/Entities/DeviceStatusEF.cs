/*
 * Stores one status value for a device as strings, with a status type, a date, an optional device
 * Guid and an external id. It has no creation or update tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class DeviceStatusEF
    {
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so a status row can be stored without a device Guid.
        /// </summary>
        public Guid? DeviceId { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string ExternalId { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(48)")]
        public string StatusType { get; set; } = string.Empty;
        public DateTimeOffset StatusDate { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string Value { get; set; } = string.Empty;
    }
}
