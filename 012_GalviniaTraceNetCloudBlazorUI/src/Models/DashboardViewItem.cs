/*
 * Holds one dashboard alarm row. It carries the circuit, location, controller and panel identity,
 * live readings, alarm type, state and state timestamps, the latest note, and circuit tag values.
 * Only two members are computed: AlarmTypeDisplayString and UniqueID, which both combine the alarm
 * type with DeviceIndex.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

using System;
using System.Collections.Generic;
using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;

public class DashboardViewItem
{
    public Guid CircuitId { get; set; }
    public string CircuitName { get; set; }

    public string LocationName { get; set; }
    public string LiveTemperatureReading { get; set; }
    public string LiveTemperatureReadingUnit { get; set; }
    public DateTimeOffset? LiveTemperatureReadingDate { get; set; }
    public string LiveCurrentReading { get; set; }
    public string LiveCurrentReadingUnit { get; set; }
    public DateTimeOffset? LiveCurrentReadingDate { get; set; }

    public Guid ControllerId { get; set; }
    public string ControllerName { get; set; }
    public string ControllerType { get; set; }

    public Guid PanelId { get; set; }
    public string PanelName { get; set; }
    public EmbryxAlarmType AlarmType { get; set; }
        
    public EmbryxAlarmState AlarmState { get; set; }
    public DateTimeOffset LastStateChangeDateTime { get; set; }
        
    public string AlarmThreshold { get; set; }
        
    public string SensorValue { get; set; }
    public string Unit { get; set; }

    public DateTimeOffset? ActiveState { get; set; }

    public DateTimeOffset? AcknowledgingState { get; set; }
        
    public DateTimeOffset? AcknowledgedState { get; set; }
        
    public DateTimeOffset? NormalState { get; set; }
        
    public string AlarmUserAcked { get; set; }
        
    public string RecentCircuitNote { get; set; }
        
    public DateTimeOffset? NoteDateTime { get; set; }
        
    public string NotedBy { get; set; }
        
    public string SensorReadings { get; set; }
        
    /// <summary>
    /// A byte, so 0 to 255; 0 means no index is shown in the display string.
    /// </summary>
    public byte DeviceIndex { get; set; }

    /// <summary>
    /// Uses the alarm type's description text from ServiceStack's ToDescription. A non-zero index
    /// is appended in parentheses, so index 2 adds " (2)" and index 0 adds nothing.
    /// </summary>
    public string AlarmTypeDisplayString => $"{this.AlarmType.ToDescription()}{(this.DeviceIndex != 0 ? $" ({this.DeviceIndex})" : "")}";
        
    /// <summary>
    /// Joins the circuit guid, the alarm type's enum name and the device index with no separator.
    /// </summary>
    public string UniqueID => $"{CircuitId}{AlarmType}{DeviceIndex}";
        
    //Circuit members
    public string ProcessTagValue { get; set; }
    public DateTimeOffset ProcessTagLastModifiedAt { get; set; }
    public string ProcessTagLastModifiedBy { get; set; }
    public string LockoutTagOutValue { get; set; }
    public DateTimeOffset LockoutTagOutLastModifiedAt { get; set; }
    public string LockoutTagOutLastModifiedBy { get; set; }
    public string PowerStateValue { get; set; }
    public DateTimeOffset PowerStateLastModifiedAt { get; set; }
    public string PowerStateLastModifiedBy { get; set; }
        
    //Recent Note members
    public long NoteId { get; set; }
    public string NoteText { get; set; }
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDateUTC { get; set; }
    public string LastUpdatedBy { get; set; }
    public DateTimeOffset LastUpdatedDateUTC { get; set; }

    public string CommunicationStatus { get; set; }
    public string DeviceAvailability { get; set; }

    /// <summary>
    /// Starts as an empty list, so it is non-null unless a caller assigns null.
    /// </summary>
    public List<ActiveAlarmSensorReadingViewItem> SensorValues { get; set; } = new();
}
