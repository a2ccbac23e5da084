/*
 * Carries one queued setting from AddSetting to the upsert's SQL parameters.
 */
namespace Galvinia.TraceNetCloud.SettingReceiver.Caches
{
    public record SettingDto(Guid DeviceId, string SettingType, string Value, string Unit, byte DeviceIndex);
}
