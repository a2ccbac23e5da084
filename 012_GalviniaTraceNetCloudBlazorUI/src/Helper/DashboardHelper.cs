/*
 * Maps active-alarm and circuit-status query results into the DashboardViewItem rows the dashboard
 * shows, using two overloads of one method. Each overload builds a new list with one item per
 * input element, in input order. Both convert DateTimeOffset timestamps into local DateTime
 * values. Both also reduce the raw RegistrationStatus and IsAvailable fields to the description
 * strings of CommunicationStatus and DeviceAvailability. The overloads share no state, so they can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    /// <summary>
    /// Provides helper methods for dashboard data processing.
    /// </summary>
    public static class DashboardHelper
    {
        /// <summary>
        /// Populates a list of DashboardViewItem from a list of ActiveAlarmViewItem.
        /// Converts UTC timestamps to local time.
        /// </summary>
        /// <param name="activeAlarm">The list of active alarm view items.</param>
        /// <returns>A list of populated DashboardViewItem.</returns>
        public static List<DashboardViewItem> PopulateDashboardViewItem(List<ActiveAlarmViewItem> activeAlarm)
        {
            // A null alarm list yields an empty list instead of failing in the loop below.
            if (activeAlarm == null)
                return new List<DashboardViewItem>();

            var dashboardViewItems = new List<DashboardViewItem>();

            foreach (var alarm in activeAlarm)
            {
                // LastStateChangeDateTime is shifted by LocalDateTime into the time zone of the
                // machine running this code, so 14:00 at offset +00:00 becomes 14:00 plus that
                // zone's offset.
                var item = new DashboardViewItem
                {
                    CircuitId = alarm.CircuitId,
                    CircuitName = alarm.CircuitName,
                    LiveTemperatureReading = alarm.LastTemperatureValue,
                    LiveTemperatureReadingUnit = alarm.LastTemperatureUnit,
                    LiveTemperatureReadingDate = alarm.LastTemperatureOccurred,
                    LiveCurrentReading = alarm.LastCurrentValue,
                    LiveCurrentReadingUnit = alarm.LastCurrentUnit,
                    LiveCurrentReadingDate = alarm.LastCurrentOccurred,
                    LocationName = alarm.LocationName,
                    PanelName = alarm.PanelName,
                    ControllerId = alarm.ControllerId,
                    ControllerName = alarm.ControllerName,
                    ControllerType = alarm.ControllerType,
                    PanelId = alarm.PanelId,
                    LastStateChangeDateTime = alarm.LastStateChangeDateTime.LocalDateTime,
                    AlarmType = alarm.AlarmType,
                    AlarmState = alarm.AlarmState,
                    AlarmThreshold = alarm.AlarmThreshold + alarm.AlarmThresholdUnit,
                    SensorValue = alarm.SensorValue,
                    Unit = alarm.Unit
                };

                // The four state timestamps are optional. Each is converted only when present;
                // otherwise the item's property keeps its default value.
                if (alarm.ActiveState.HasValue)
                {
                    item.ActiveState = alarm.ActiveState.Value.LocalDateTime;
                }
                
                if (alarm.AcknowledgingState.HasValue)
                {
                    item.AcknowledgingState = alarm.AcknowledgingState.Value.LocalDateTime;
                }
                
                if (alarm.AcknowledgedState.HasValue)
                {
                    item.AcknowledgedState = alarm.AcknowledgedState.Value.LocalDateTime;
                }
                
                if (alarm.NormalState.HasValue)
                {
                    item.NormalState = alarm.NormalState.Value.LocalDateTime;
                }

                item.AlarmUserAcked = alarm.AlarmUserAcked;
                item.RecentCircuitNote = alarm.RecentCircuitNote;
                
                // The note time follows the same rule as the state timestamps: it is converted
                // only when present.
                if (alarm.NoteDateTime.HasValue)
                {
                    item.NoteDateTime = alarm.NoteDateTime.Value.LocalDateTime;
                }
                
                item.NotedBy = alarm.NotedBy;
                item.SensorReadings = alarm.SensorReadings;
                item.DeviceIndex = alarm.DeviceIndex;
                
                // RegistrationStatus = "comm_error" marks the device as offline
                item.CommunicationStatus = alarm.RegistrationStatus == "comm_error"
                    ? CommunicationStatus.Offline.ToDescription()
                    : CommunicationStatus.Online.ToDescription();
                
                // Availability and communication status come from separate fields and are mapped
                // independently. IsAvailable true gives the Reporting description and false gives
                // Silent, whatever RegistrationStatus says.
                item.DeviceAvailability = alarm.IsAvailable
                    ? DeviceAvailability.Reporting.ToDescription()
                    : DeviceAvailability.Silent.ToDescription();

                item.SensorValues = alarm.SensorValues;

                dashboardViewItems.Add(item);
            }

            // The returned list has one item per alarm, in input order, with duplicates kept.
            return dashboardViewItems;
        }

        /// <summary>
        /// Populates a list of DashboardViewItem from a list of CircuitStatusView.
        /// Converts UTC timestamps to local time.
        /// </summary>
        /// <param name="circuitStatus">The list of circuit status views.</param>
        /// <returns>A list of populated DashboardViewItem.</returns>
        public static List<DashboardViewItem> PopulateDashboardViewItem(List<CircuitStatusView> circuitStatus)
        {
            // The list, and each element's LockoutTagOut, ProcessTag, PowerState and RecentNote,
            // must be non-null, because they are dereferenced below without checks. Every
            // timestamp here is converted unconditionally.
            var dashboardViewItems = new List<DashboardViewItem>();

            foreach (var status in circuitStatus)
            {
                // For PowerStateValue, Enum.TryParse accepts an enum member name or a numeric
                // string and is case-sensitive by default. For example, "Enabled" parses and is
                // shown through its DisplayName. A string that does not parse, such as "unknown"
                // or null, is shown unchanged instead.
                dashboardViewItems.Add(new DashboardViewItem
                {
                    CircuitId = status.CircuitId,
                    CircuitName = status.CircuitName,
                    ControllerId = status.ControllerId,
                    ControllerType = status.ControllerType,
                    LocationName = status.LocationName,
                    PanelName = status.PanelName,
                    PanelId = status.PanelId,
                    LockoutTagOutValue = status.LockoutTagOut.LockoutTagOutValue,
                    LockoutTagOutLastModifiedAt = status.LockoutTagOut.LockoutTagOutLastModifiedAt.LocalDateTime,
                    LockoutTagOutLastModifiedBy = status.LockoutTagOut.LockoutTagOutLastModifiedBy,
                    ProcessTagValue = status.ProcessTag.ProcessTagValue,
                    ProcessTagLastModifiedAt = status.ProcessTag.ProcessTagLastModifiedAt.LocalDateTime,
                    ProcessTagLastModifiedBy = status.ProcessTag.ProcessTagLastModifiedBy,
                    // RegistrationStatus = "comm_error" marks the device as offline
                    CommunicationStatus = status.RegistrationStatus == "comm_error"
                        ? CommunicationStatus.Offline.ToDescription()
                        : CommunicationStatus.Online.ToDescription(),
                    DeviceAvailability = status.IsAvailable 
                        ? DeviceAvailability.Reporting.ToDescription() 
                        : DeviceAvailability.Silent.ToDescription(),
                    PowerStateValue = Enum.TryParse(status.PowerState.PowerStateValue, out CircuitPowerStateSetting powerState)
                        ? powerState.DisplayName()
                        : status.PowerState.PowerStateValue,
                    PowerStateLastModifiedAt = status.PowerState.PowerStateLastModifiedAt.LocalDateTime,
                    PowerStateLastModifiedBy = status.PowerState.PowerStateLastModifiedBy,
                    NoteId = status.RecentNote.NoteId,
                    NoteText = status.RecentNote.NoteText,
                    CreatedBy = status.RecentNote.CreatedBy,
                    CreatedDateUTC = status.RecentNote.CreatedDateUTC.LocalDateTime,
                    LastUpdatedBy = status.RecentNote.LastUpdatedBy,
                    LastUpdatedDateUTC = status.RecentNote.LastUpdatedDateUTC.LocalDateTime
                });
            }

            // As with the alarm overload, the items keep the input order, one per status entry.
            return dashboardViewItems;
        }
    }
}
