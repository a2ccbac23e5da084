/*
 * Carries the display data for one active alarm: its circuit, controller and panel, alarm type and
 * state, thresholds, latest temperature and current readings, state-change times and the most
 * recent note. Every property is a plain settable value except AlarmTypeDisplayString, which is
 * derived from AlarmType and DeviceIndex.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models
{
    public class ActiveAlarmViewItem
    {
        public Guid CircuitId { get; set; }
        public string CircuitName { get; set; }
        public string LocationName { get; set; }
        public Guid ControllerId { get; set; }
        public string ControllerName { get; set; }
        public string ControllerType { get; set; }
        public Guid PanelId { get; set; }
        public string PanelName { get; set; }
        public EmbryxAlarmType AlarmType { get; set; }
        /// <summary>
        /// Appends the device index in parentheses only when it is nonzero; for example,
        /// DeviceIndex 3 yields the type's description followed by " (3)", while 0 yields the
        /// description alone.
        /// </summary>
        public string AlarmTypeDisplayString => AlarmType.ToDescription() + (DeviceIndex != 0 ? $" ({DeviceIndex})" : string.Empty);
        public EmbryxAlarmState AlarmState { get; set; }
        public DateTimeOffset LastStateChangeDateTime { get; set; }
        public string AlarmThreshold { get; set; }
        public string AlarmThresholdUnit { get; set; }
        public DateTimeOffset? AlarmThresholdUpdatedDate { get; set; }
        public string SensorValue { get; set; }
        public string LastTemperatureValue { get; set; }
        public string LastTemperatureUnit { get; set; }
        public DateTimeOffset? LastTemperatureOccurred { get; set; }
        public string LastCurrentValue { get; set; }
        public string LastCurrentUnit { get; set; }
        public DateTimeOffset? LastCurrentOccurred { get; set; }

        public string Unit { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add readings without a null check.
        /// </summary>
        public List<ActiveAlarmSensorReadingViewItem> SensorValues { get; set; } = new List<ActiveAlarmSensorReadingViewItem>();
        public DateTimeOffset? ActiveState { get; set; }
        public DateTimeOffset? AcknowledgingState { get; set; }
        public DateTimeOffset? AcknowledgedState { get; set; }
        public DateTimeOffset? NormalState { get; set; }
        public string AlarmUserAcked { get; set; }
        public string RecentCircuitNote { get; set; }
        public DateTimeOffset? NoteDateTime { get; set; }
        public string NotedBy { get; set; }
        public string SensorReadings { get; set; }
        public string RegistrationStatus { get; set; }
        public bool IsAvailable { get; set; }
        /// <summary>
        /// Zero means no index suffix in AlarmTypeDisplayString; as a byte it ranges from 0 to 255.
        /// </summary>
        public byte DeviceIndex { get; set; }
    }
}
