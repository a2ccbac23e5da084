/*
 * Builds a row for the alarm history table from any IOpcAlarmEvent by copying each interface field
 * onto a new AlarmEventHistory; the columns and the key come from BaseAlarmEvent.
 */
using System.ComponentModel.DataAnnotations;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public class AlarmEventHistory : BaseAlarmEvent
	{
		/// <summary>
		/// AlarmEventId is not copied, so it stays 0 and the identity column assigns it on insert.
		/// A null newAlarmEvent throws NullReferenceException at the first property read.
		/// </summary>
		public static AlarmEventHistory FromIOpcAlarmEvent(IOpcAlarmEvent newAlarmEvent) => new AlarmEventHistory()
									{
										DeviceId = newAlarmEvent.DeviceId,
										AlarmTypeId = newAlarmEvent.AlarmTypeId,
										DeviceIndex = newAlarmEvent.DeviceIndex,
										FullyQualifiedAlarmName = newAlarmEvent.FullyQualifiedAlarmName,
										Area = newAlarmEvent.Area,
										Source = newAlarmEvent.Source,
										CategoryId = newAlarmEvent.CategoryId,
										CategoryName = newAlarmEvent.CategoryName,
										Message = newAlarmEvent.Message,
										Severity = newAlarmEvent.Severity,
										Condition = newAlarmEvent.Condition,
										SubCondition = newAlarmEvent.SubCondition,
										Quality = newAlarmEvent.Quality,
										Enabled = newAlarmEvent.Enabled,
										Active = newAlarmEvent.Active,
										Acknowledged = newAlarmEvent.Acknowledged,
										EventTimestamp = newAlarmEvent.EventTimestamp,
										AckedBy = newAlarmEvent.AckedBy,
										AckTimestamp = newAlarmEvent.AckTimestamp,
										AckComment = newAlarmEvent.AckComment,

									};
	}
}
