/*
 * Records a reading received for a device. The Reading entity is hidden from JSON, and its
 * address, type, index, value, unit, display form and timestamp are exposed as read-through
 * properties. Six name properties for the device's site, location, bridge, panel, controller and
 * circuit start unset and are filled only by SetDeviceNameHierarchy. Those names are therefore
 * null until that method has been called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Messaging.DomainEvents;

namespace Galvinia.TraceNetCloud.Domain.Events.Readings;

public class ReadingReceivedEvent : DomainEventBase<ReadingReceivedEvent>, IReadingReceivedEvent
{
    public ReadingReceivedEvent(Guid deviceId, Reading newReading)
    {
        DeviceId = deviceId;
        NewReading = newReading;
    }

    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    public Reading NewReading { get; }
    public Guid DeviceId { get; }
    /// <summary>
    /// This and the next five names have private setters that only SetDeviceNameHierarchy assigns;
    /// before it runs they hold null.
    /// </summary>
    public string SiteName { get; private set; }
    public string LocationName { get; private set; }
    public string BridgeName { get; private set; }
    public string PanelName { get; private set; }
    public string ControllerName { get; private set; }
    public string CircuitName { get; private set; }
    public string DeviceAddress => NewReading.ExternalId;
    public EmbryxReadingType ReadingType => NewReading.Type;
    public byte DeviceIndex => NewReading.DeviceIndex;
    public double DeviceReadingValue => NewReading.Value;
    /// <summary>
    /// The device pair gives the reading in its server unit as ServerString text. The display pair
    /// below gives the converted value with the display unit's DisplayName.
    /// </summary>
    public string DeviceReadingUnit => NewReading.ServerUnit.ServerString();
    public double DisplayReadingValue => NewReading.DisplayValue;
    public string DisplayReadingUnit => NewReading.DisplayUnit.DisplayName();
    public DateTimeOffset OriginalEventTimestamp => NewReading.OccurredAt;

    /// <summary>
    /// Assigns all six names at once. A null hierarchy, or any null name within it, becomes an
    /// empty string, so after this call no name is null. A second call overwrites every name.
    /// </summary>
    public void SetDeviceNameHierarchy(
        Galvinia.TraceNetCloud.Messaging.IHaveDeviceNameHierarchy deviceNameHierarchy)
    {
        SiteName = deviceNameHierarchy?.SiteName ?? string.Empty;
        LocationName = deviceNameHierarchy?.LocationName ?? string.Empty;
        BridgeName = deviceNameHierarchy?.BridgeName ?? string.Empty;
        PanelName = deviceNameHierarchy?.PanelName ?? string.Empty;
        ControllerName = deviceNameHierarchy?.ControllerName ?? string.Empty;
        CircuitName = deviceNameHierarchy?.CircuitName ?? string.Empty;
    }
}
