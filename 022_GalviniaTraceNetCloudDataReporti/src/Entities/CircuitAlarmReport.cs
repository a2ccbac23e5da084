/*
 * Describes one row of the rpt.CircuitAlarmReport table, which Entity Framework maps through data
 * annotations. A row holds a surrogate key, the circuit and controller it came from, and threshold
 * and reading values. It also holds the times of each alarm state, plus names and notes stored as
 * plain text. The column types set here must agree with the migration snapshot, which records the
 * same names and types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Galvinia.TraceNetCloud.Data.Reporting.Entities
{
    [Table(nameof(CircuitAlarmReport), Schema = "rpt")]
    public class CircuitAlarmReport
    {
        [Key]
        public long Id { get; set; }

        public Guid CircuitId { get; set; }

        /// <summary>
        /// numeric(7,2) keeps seven digits with two after the point, so the column holds at most
        /// five digits before the point and two after it, up to 99999.99.
        /// </summary>
        [Column(TypeName = "numeric(7,2)")]
        public decimal AlarmThreshold { get; set; }

        [Column(TypeName = "numeric(7,2)")]
        public decimal SensorValue { get; set; }

        [Column(TypeName = "numeric(7,2)")]
        public decimal ThresholdSensorValueDelta { get; set; }

        /// <summary>
        /// ActiveState is the only required time on the row; every other state time here, and the
        /// note time, may be left null.
        /// </summary>
        public DateTime? NormalState { get; set; }

        public DateTime ActiveState { get; set; }

        public DateTime? AcknowledgingState { get; set; }

        public DateTime? AcknowledgedState { get; set; }

        public DateTime? NoteDateTime { get; set; }

        [Column(TypeName = "nvarchar(50)")]
        public string Location { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(256)")]
        public string CircuitName { get; set; } = string.Empty;

        public Guid ControllerId { get; set; }

        public Guid? LocationId { get; set; }

        public Guid? PanelId { get; set; }

        public int DeviceIndex { get; set; }

        [Column(TypeName = "nvarchar(50)")]
        public string AlarmType { get; set; } = string.Empty;

        /// <summary>
        /// Declared as int but stored as tinyint, which the snapshot records as byte, so only
        /// values from 0 to 255 fit in the column.
        /// </summary>
        [Column(TypeName = "tinyint")]
        public int IsTerminated { get; set; }

        [Column(TypeName = "nvarchar(50)")]
        public string Unit { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(50)")]
        public string AlarmUserAcked { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(max)")]
        public string RecentCircuitNote { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(50)")]
        public string NotedBy { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(256)")]
        public string Panel { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(256)")]
        public string ControllerName { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(32)")]
        public string ControllerType { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(2000)")]
        public string SensorReadings { get; set; } = string.Empty;
    }
}
