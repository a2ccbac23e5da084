/*
 * Stores a message with sender, receiver, recipient, subject and body text, received and sent
 * times, a serial number, an external id and creation tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class MessageEF : ITrackCreated
    {
        [Key]
        public long MessageId { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string ExternalId { get; set; }

        [Column(TypeName = "nvarchar(8)")]
        public string BonefishSerialNumber { get; set; }

        [Column(TypeName = "nvarchar(32)")]
        public string ReceivedBy { get; set; } = "";

        /// <summary>
        /// ReceivedAt and SentAt both default to the UTC time at construction, so each must be set
        /// when the real times differ.
        /// </summary>
        public DateTimeOffset ReceivedAt { get; set; } = DateTimeOffset.UtcNow;

        [Column(TypeName = "nvarchar(32)")]
        public string SentBy { get; set; } = "";

        public DateTimeOffset SentAt { get; set; } = DateTimeOffset.UtcNow;

        [Column(TypeName = "nvarchar(16)")]
        public string SentTo { get; set; } = "";

        [Column(TypeName = "nvarchar(256)")]
        public string Subject { get; set; } = "";

        /// <summary>
        /// No column type is given, so on SQL Server EF Core maps this unbounded string to
        /// nvarchar(max).
        /// </summary>
        public string Data { get; set; } = "";

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }
    }
}
