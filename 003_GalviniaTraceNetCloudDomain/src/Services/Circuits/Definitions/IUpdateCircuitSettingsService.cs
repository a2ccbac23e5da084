/*
 * Declares one operation, UpdateSettings, in four overloads. Every overload takes a device id and
 * a read-only map from an (EmbryxCircuitSetting, byte index) pair to a UnitValue. The overloads
 * differ only in what they add: a set of (string, byte) pairs named changedSettings, a
 * validateOnly flag, or both. Because the key pairs a setting with an index, one setting type can
 * appear once for each index in a single call.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions
{
	public interface IUpdateCircuitSettingsService
    {
        void UpdateSettings(System.Guid commandDeviceId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue> commandSettings);
        void UpdateSettings(System.Guid commandDeviceId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue> commandSettings, bool validateOnly);
        /// <summary>
        /// changedSettings is a mutable HashSet rather than a read-only view, so an implementation
        /// can add entries that the caller reads afterwards.
        /// </summary>
        void UpdateSettings(System.Guid commandDeviceId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue> commandSettings, HashSet<(string, byte)> changedSettings);
        void UpdateSettings(System.Guid commandDeviceId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue> commandSettings, HashSet<(string, byte)> changedSettings, bool validateOnly);
    }
}
