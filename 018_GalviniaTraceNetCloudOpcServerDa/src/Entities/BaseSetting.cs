/*
 * Common EF mapping for current and history settings; unlike readings, Value is text and the type
 * id is a ushort.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public abstract class BaseSetting : IOpcSetting
	{
		[Key]
		public long SettingId { get; set; }

		public Guid DeviceId { get; set; }
		/// <summary>
		/// The model snapshot records this as an int column.
		/// </summary>
		public ushort SettingTypeId { get; set; }
		public byte DeviceIndex { get; set; }
		[Column(TypeName = "nvarchar(1028)")]
		public string TagName { get; set; }
		/// <summary>
		/// No length cap, so this maps to nvarchar(max).
		/// </summary>
		public string Value { get; set; }
		[Column(TypeName = "nvarchar(32)")]
		public string Units { get; set; } = "";
		[Column(TypeName = "nvarchar(22)")]
		public string Timestamp { get; set; }
	}
}
