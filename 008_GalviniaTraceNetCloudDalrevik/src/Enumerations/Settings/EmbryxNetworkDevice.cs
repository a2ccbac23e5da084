namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// Device index a message carries for a device; 0 is the device itself (no index in the topic).
/// </summary>
public enum EmbryxNetworkDevice : byte
{
    Controller = 0
}
