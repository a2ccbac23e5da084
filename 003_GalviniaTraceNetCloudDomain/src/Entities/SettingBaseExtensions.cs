/*
 * Copies a setting's current value, unit and device index into an IndexedUnitValue. The setting's
 * requested value is not carried over.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Entities;

public static class SettingBaseExtensions
{
    public static IndexedUnitValue ToIndexedUnitValue<T>(this SettingBase<T> settingBase) where T : Enum
    {
        return new IndexedUnitValue(settingBase.CurrentValue, settingBase.Unit, settingBase.DeviceIndex);
    }
}
