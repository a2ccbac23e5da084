/*
 * Eleven query path strings, exposed as WebSettings.QueryPaths. Each stays null until
 * configuration assigns it, so an unset path reads as null despite its non-nullable type.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class QueryPathSettings
{
    public string GetReadingsFromDate { get; set; } = null!;
    public string GetPanelStatusList { get; set; } = null!;
    public string GetAlarmCountsByAlarmTypeAndStatus { get; set; } = null!;
    public string GetSensorDescriptions { get; set; } = null!;
    public string GetNetworkDeviceDescriptions { get; set; } = null!;
    public string GetUnconnectedNetworkDevices { get; set; } = null!;
    public string GetControllerDescriptions { get; set; } = null!;
    public string GetTraceNetCloudVersion { get; set; } = null!;
    public string GetVersionDescriptions { get; set; } = null!;
    public string GetSettingsByDeviceId { get; set; } = null!;
    public string GetFirmwareDescriptions { get; set; } = null!;
}
