/*
 * Byte codes marking a configuration as available, configured or in communication error.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

public enum ConfigurationStatusSetting : byte
{
    Available = 0x00,
    Configured = 0x01,
    Comms_Error = 0x02
}
