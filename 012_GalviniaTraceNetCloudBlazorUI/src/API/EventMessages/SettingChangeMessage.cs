/*
 * Body of the setting-change route. It carries CurrentValue and RequestedValue as strings with a
 * separate Unit. DeviceIndex is an int here, while the alarm and reading messages use a byte.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class SettingChangeMessage : IEventMessage
{
    public Guid DeviceId { get; set; }
    public string DeviceName { get; set; }
    public string DeviceType { get; set; }
    public int DeviceIndex { get; set; }
    public string ExternalId { get; set; }
    public string SettingType { get; set; }
    public string CurrentValue { get; set; }
    public string RequestedValue { get; set; }
    public string Unit { get; set; }
}
