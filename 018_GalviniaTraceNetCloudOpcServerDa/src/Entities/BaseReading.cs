/*
 * Common EF mapping for current and history readings. It implements IOpcReading, so the subclasses
 * can copy field for field from any reading source.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public abstract class BaseReading : IOpcReading
	{
		[Key]
		public long ReadingId { get; set; }

		public Guid DeviceId { get; set; }
		public byte ReadingTypeId { get; set; }
		public byte DeviceIndex { get; set; }
		[Column(TypeName = "nvarchar(1028)")]
		public string TagName { get; set; }
		public double Value { get; set; }
		[Column(TypeName = "nvarchar(32)")]
		public string Units { get; set; } = "";
		[Column(TypeName = "nvarchar(22)")]
		public string Timestamp { get; set; }
	}
}
