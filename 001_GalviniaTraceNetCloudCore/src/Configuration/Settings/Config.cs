/*
 * Concrete IConfig built for Newtonsoft.Json deserialization. Marking each property with
 * [JsonProperty] lets the deserializer assign even the private setters, which code outside the
 * class cannot call. Every property stays null until deserialization sets it, since null! only
 * suppresses nullable warnings.
 */
using Newtonsoft.Json;

using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class Config : IConfig
{
    [JsonProperty]
    public AlarmReceiverSettings AlarmReceiverSettings { get; private set; } = null!;

    [JsonProperty]
    public DeviceReceiverSettings DeviceReceiverSettings { get; private set; } = null!;

    [JsonProperty]
    public MessageReceiverSettings MessageReceiverSettings { get; private set; } = null!;

    [JsonProperty]
    public ReadingReceiverSettings ReadingReceiverSettings { get; private set; } = null!;

    [JsonProperty]
    public SettingReceiverSettings SettingReceiverSettings { get; private set; } = null!;

    [JsonProperty]
    public OpcServerSettings OpcServerSettings { get; private set; } = null!;
    
    [JsonProperty]
    public HealthMonitorSettings HealthMonitorSettings { get; private set; } = null!;

    /// <summary>
    /// The public setter here satisfies the settable member that IConfig declares.
    /// </summary>
    [JsonProperty]
    public VirtualControllerServerSettings VirtualControllerServerSettings { get; set; } = null!;

    [JsonProperty]
    public WebSettings BlazorUISettings { get; private set; } = null!;
}
