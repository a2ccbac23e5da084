using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;
using Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class LiveSystemAlertEF : ITrackCreated, ITrackUpdated
    {
        /// <summary>
        /// An int key, while the other alarm and reading rows use long keys.
        /// </summary>
        [Key]
        public int LiveSystemAlertId { get; set; }

        [Column(TypeName = "nvarchar(1024)")]
        public string AssociatedItem { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string SystemAlertType { get; set; } = "None";

        [Column(TypeName = "nvarchar(48)")]
        public string SystemAlertState { get; set; } = "None";

        [Column(TypeName = "nvarchar(48)")]
        public string SystemAlertSeverity { get; set; } = "None";

        public DateTimeOffset OccurredAt { get; set; } = DateTimeOffset.UtcNow;

        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; }
        public DateTimeOffset? LastUpdatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }
        public DateTimeOffset CreatedDate { get; set; }

        public SystemAlert ToDomainEntity()
        {
            // Enum.Parse<T>(string) is case-sensitive and also accepts numeric strings. It throws
            // ArgumentException for text that names no member and ArgumentNullException for null,
            // so one bad column makes the whole conversion fail.
            return new SystemAlert(AssociatedItem,
                                   Enum.Parse<SystemAlertType>(SystemAlertType),
                                   Enum.Parse<SystemAlertState>(SystemAlertState),
                                   Enum.Parse<SystemAlertSeverity>(SystemAlertSeverity),
                                   OccurredAt);
        }
    }
}
