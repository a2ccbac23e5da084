/*
 * Holds one enum-identified setting with its unit, current value, requested value and device
 * index, all fixed at construction, and requires each subtype to supply Clone.
 */
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings
{
    public abstract class SettingBase<T> where T : Enum
    {
        public abstract SettingBase<T> Clone();

        protected SettingBase(T setting, string unit = "", string currentValue = "", string? requestedValue = null,
            byte deviceIndex = 0)
        {
            Setting = setting;
            Unit = unit;
            // A null or empty current value falls back to the enum's default as text, then to an
            // empty string. For example, with currentValue "" and requestedValue null, both values
            // end up as the default.
            CurrentValue = !string.IsNullOrEmpty(currentValue) ? currentValue : setting.DefaultValue()?.ToString() ?? string.Empty;
            RequestedValue = string.IsNullOrEmpty(requestedValue) ? CurrentValue : requestedValue;
            DeviceIndex = deviceIndex;
        }

        public T Setting { get; }
        public string Unit { get; }
        public string CurrentValue { get; }
        public string RequestedValue { get; }
        public byte DeviceIndex { get; }
    }
}
