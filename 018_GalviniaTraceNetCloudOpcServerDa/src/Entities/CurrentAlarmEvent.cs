/*
 * Maps an incoming IOpcAlarmEvent onto a row for the current-alarm table, using the same field set
 * as the history entity, so the same event can be turned into either one.
 */
using System.ComponentModel.DataAnnotations;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public class CurrentAlarmEvent : BaseAlarmEvent
	{
		/// <summary>
		/// Copies twenty fields. AlarmEventId stays 0 so the database identity supplies it, and the
		/// new object is untracked until it is added to a context.
		/// </summary>
		public static CurrentAlarmEvent FromIOpcAlarmEvent(IOpcAlarmEvent newAlarmEvent) => new CurrentAlarmEvent()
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
