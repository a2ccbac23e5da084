/*
 * Shared shape for the current and history alarm tables. It is a single EF entity base that
 * implements IOpcAlarmEvent, so both subclasses map the same columns and can be filled from, or
 * passed as, the interface.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public abstract class BaseAlarmEvent : IOpcAlarmEvent
	{
		/// <summary>
		/// Database identity key; neither subclass factory sets it.
		/// </summary>
		[Key]
		public long AlarmEventId { get; set; }

		public Guid DeviceId { get; set; }
		public byte AlarmTypeId { get; set; }
		public byte DeviceIndex { get; set; }
		/// <summary>
		/// This string has no Column attribute, so it maps to nvarchar(max), unlike the
		/// length-capped columns below.
		/// </summary>
		public string FullyQualifiedAlarmName { get; set; }

		[Column(TypeName = "nvarchar(255)")]
		public string Area { get; set; }
		[Column(TypeName = "nvarchar(255)")]
		public string Source { get; set; }
		public int CategoryId { get; set; }
		[Column(TypeName = "nvarchar(255)")]
		public string CategoryName { get; set; }
		[Column(TypeName = "nvarchar(1024)")]
		public string Message { get; set; }
		public short Severity { get; set; }
		[Column(TypeName = "nvarchar(48)")]
		public string Condition { get; set; }
		[Column(TypeName = "nvarchar(48)")]
		public string SubCondition { get; set; }
		[Column(TypeName = "nvarchar(16)")]
		public string Quality { get; set; }
		public bool Enabled { get; set; }
		public bool Active { get; set; }
		public bool Acknowledged { get; set; }
		/// <summary>
		/// Both timestamps are stored as text of at most 22 characters, not as a date type, so any
		/// comparison on them is a string comparison.
		/// </summary>
		[Column(TypeName = "nvarchar(22)")]
		public string EventTimestamp { get; set; }
		[Column(TypeName = "nvarchar(16)")]
		public string AckedBy { get; set; }
		[Column(TypeName = "nvarchar(22)")]
		public string AckTimestamp { get; set; }
		[Column(TypeName = "nvarchar(1024)")]
		public string AckComment { get; set; }
	}
}
