/*
 * Stores one setting of a device, identified by DeviceId, setting type and device index. It keeps
 * the current value and the requested value as strings with a unit, along with a start date, an
 * optional end date, and creation and update tracking.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class DeviceSettingEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public long SettingId { get; set; }
        public Guid DeviceId { get; set; }

        [Column(TypeName = "nvarchar(48)")]
        public string SettingType { get; set; }
        /// <summary>
        /// A byte, so the index ranges from 0 to 255.
        /// </summary>
        public byte DeviceIndex { get; set; }

        [Column(TypeName = "nvarchar(32)")]
        public string SettingUnit { get; set; }

        /// <summary>
        /// Values are stored as text of up to 1028 characters, so numeric settings are kept in
        /// string form.
        /// </summary>
        [Column(TypeName = "nvarchar(1028)")]
        public string CurrentValue { get; set; }

        /// <summary>
        /// Kept apart from CurrentValue, so one row can hold both the value in effect and the value
        /// asked for.
        /// </summary>
        [Column(TypeName = "nvarchar(1028)")]
        public string RequestedValue { get; set; }

        public DateTimeOffset StartDate { get; set; }
        public DateTimeOffset? EndDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }
        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }

        /// <summary>
        /// Defaults to an empty string, while CreatedBy defaults to null.
        /// </summary>
        [Column(TypeName = "nvarchar(16)")]
        public string LastUpdatedBy { get; set; } = "";
    }
}
