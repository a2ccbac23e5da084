/*
 * Declares recording a system alert state for an item named by a string, along with its type,
 * state, severity and event date.
 */
using System;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemAlerts.Definitions
{
	public interface IAddSystemAlertStateService
	{
		void AddSystemAlertState(string associatedItem, SystemAlertType systemAlertType,
            SystemAlertState systemAlertState, SystemAlertSeverity systemAlertSeverity, DateTimeOffset eventDate);
	}
}
