/*
 * Two boolean switches and an integer millisecond interval, exposed as
 * IAppSettings.AutoConfigSettings.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class AutomaticConfigurationSettings
{
    public bool GenerateMissingCircuitOnSensorCreation { get; set; }
    public bool GenerateMissingSensorOnSensorReading { get; set; }

    public int AutoRefreshIntervalMs { get; set; }
}
