/*
 * Per-device value ranges for individual settings, with one public static dictionary per setting.
 * EnumExtensions.GetSettingRange looks up these fields by name through reflection. Each field's
 * name must therefore match the text of a ValueRangesAttribute's dictionary value, and the field
 * must stay public and static.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.ValueObjects;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.ValueRanges.Dictionaries;

public static class SettingValueRanges
{
    /// <summary>
    /// A device with no entry here gets ValueRange.Empty, unless a key's flags contain that device.
    /// </summary>
    public static readonly Dictionary<DeviceType, ValueRange> ControlSoftStartValueRanges = new()
    {
        { DeviceType.TCM2, new ValueRange(0, true, 8, true) },
        { DeviceType.TCM18, new ValueRange(0, true, 7, true) },
    };

    public static readonly Dictionary<DeviceType, ValueRange> LowCurrentAlarmValueRanges = new()
    {
        { DeviceType.HTC, new ValueRange(0.3, true, 60, true) }
    };

    public static readonly Dictionary<DeviceType, ValueRange> ModbusAddressValueRanges = new()
    {
        { DeviceType.NV910, new ValueRange(1, true, 255, true) },
        { DeviceType.NV920, new ValueRange(1, true, 255, true) }
    };

    public static readonly Dictionary<DeviceType, ValueRange> ModbusSubaddressValueRanges = new()
    {
        { DeviceType.NV910, new ValueRange(0, true, 254, true) },
        { DeviceType.NV920, new ValueRange(0, true, 254, true) }
    };

    public static readonly Dictionary<DeviceType, ValueRange> RtdControlModeValueRanges = new()
    {
        { DeviceType.NV910, new ValueRange(0, true, 10, true) },
        { DeviceType.NV920, new ValueRange(0, true, 10, true) }
    };
}
