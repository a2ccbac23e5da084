/*
 * Carries one setpoint for a circuit's controller over a start-to-end time span, pairing the
 * setpoint text and its unit label with a raw byte Units code and a device index.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

public class SetpointValueViewItem
{
    public string SetPointValue { get; set; } = null;
    public int DeviceIndex { get; set; }
    public string SettingType { get; set; } = null;
    public string SetpointUnits { get; set; } = null;
    public DateTimeOffset StartDate { get; set; }
    public DateTimeOffset EndDate { get; set; }
    public Guid CircuitId { get; set; }
    public string ControllerName { get; set; } = null;
    public Guid ControllerId { get; set; }
    public byte Units { get; set; }
}
