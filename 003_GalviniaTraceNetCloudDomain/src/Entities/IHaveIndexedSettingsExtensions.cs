/*
 * Turns a request to set an indexed device setting into a domain event on the owning entity, or
 * into nothing when the stored setting already matches. Both public methods run NoChanges first.
 * It also hands back the stored setting, whose current value becomes the event's old value, or
 * IndexedUnitValue.Empty when nothing is stored. AddIndexedSetting always records a finished
 * change. UpdateIndexedSetting records only a request when the setting type's metadata marks it as
 * an Embryx setting.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Entities;

public static class IHaveIndexedSettingsExtensions
{
    public static void AddIndexedSetting<T>(this IHaveIndexedSettings<T> indexedSettingsHaver, T settingType, IndexedUnitValue newSetting) where T : Enum
    {
        if (NoChanges(indexedSettingsHaver, settingType, newSetting, out var currentSetting))
            return;

        // SecretKey.Create is internal, so only this assembly can supply the key that
        // RaiseDomainEvent takes.
        indexedSettingsHaver.RaiseDomainEvent(SecretKey.Create(), 
            new IndexedSettingChangedEvent(indexedSettingsHaver.DeviceId, settingType, currentSetting?.ToIndexedUnitValue() ?? IndexedUnitValue.Empty, newSetting));
    }

    public static void UpdateIndexedSetting<T>(this IHaveIndexedSettings<T> indexedSettingsHaver, T settingType, IndexedUnitValue requestedSetting) where T : Enum
    {
        if (NoChanges(indexedSettingsHaver, settingType, requestedSetting, out var currentSetting))
            return;

        if (settingType.EmbryxSettingMetadata().IsEmbryxSetting)
        {
            indexedSettingsHaver.RaiseDomainEvent(SecretKey.Create(),
                new IndexedSettingChangeRequestedEvent(indexedSettingsHaver.DeviceId,
                    settingType,
                    currentSetting?.ToIndexedUnitValue() ?? IndexedUnitValue.Empty,
                    requestedSetting));
            return;
        }

        indexedSettingsHaver.RaiseDomainEvent(SecretKey.Create(),
            new IndexedSettingChangedEvent(indexedSettingsHaver.DeviceId,
                settingType,
                currentSetting?.ToIndexedUnitValue() ?? IndexedUnitValue.Empty,
                requestedSetting));
    }

    private static bool NoChanges<T>(this IHaveIndexedSettings<T> indexedSettingsHaver, T settingType, IndexedUnitValue requestedSetting, out SettingBase<T>? currentSetting) where T : Enum
    {
        // An enum value outside the defined members, such as a cast integer, throws here before
        // any lookup is made.
        if (!Enum.IsDefined(typeof(T), settingType))
            throw new NotSupportedException($"The provided Setting is undefined: {settingType}");

        currentSetting = null;

        // Returns true only if a setting exists at this type and index and its current value, unit
        // and requested value all match. A current value of 5 with a requested value of 7, set
        // against a request for 5, still counts as a change.
        return indexedSettingsHaver.IndexedSettings.TryGetValue(settingType, out var settingDictionary) &&
               settingDictionary.TryGetValue(requestedSetting.Index, out currentSetting) &&
               currentSetting?.CurrentValue == requestedSetting.Value &&
               currentSetting?.Unit == requestedSetting.Unit &&
               currentSetting?.RequestedValue == requestedSetting.Value;
    }
}
