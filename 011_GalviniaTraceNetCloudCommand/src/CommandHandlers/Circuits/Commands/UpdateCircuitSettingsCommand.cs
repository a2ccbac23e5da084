using System;
using System.Collections.Generic;
using System.Linq;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command for updating the Cloud Circuit Settings.
    /// </summary>
    /// <param name="deviceId">The DeviceId.</param>
    /// <param name="settings">The Circuit settings.</param>
    /// <param name="changedSettings">The Circuit settings that changed.</param>
    /// <param name="validateOnly">Flag used to control whether to update the database or validate cached data only.</param>
    public class UpdateCircuitSettingsCommand : ICommand
    {
        /// <summary>
        /// Keys that exactly match an EmbryxCircuitSetting name, case included, go to
        /// RemoteSettings as enum keys; every other key stays in Settings as a string.
        /// </summary>
        public UpdateCircuitSettingsCommand(Guid deviceId, IReadOnlyDictionary<(string, byte), UnitValue> settings, HashSet<(string, byte)> changedSettings, bool validateOnly = false)
        {
            DeviceId = deviceId;
            ChangedSettings = changedSettings;
            ValidateOnly = validateOnly;
            // Units are normalised in place on the caller's UnitValue objects before the split, so
            // both dictionaries hold converted units.
            Dictionary<(string, byte), UnitValue> inSpecSettings = [];
            Dictionary<(EmbryxCircuitSetting, byte), UnitValue> remoteSettings = [];
            foreach (((string key, byte index), UnitValue settingValue) in settings)
            {
                settingValue.Unit = settingValue.Unit.ToEmbryxUnit();
                // Example: a key equal to an enum member's name lands in RemoteSettings, while a
                // key differing only in case stays in Settings.
                if (settingDictionary.TryGetValue(key, out EmbryxCircuitSetting keyEnum))
                {

                    // Add throws on a duplicate key, but the source keys are already unique and
                    // each maps to one enum value, so a clash cannot arise here.
                    remoteSettings.Add((keyEnum, index), settingValue);
                }
                else
                {
                    inSpecSettings.Add((key, index), settingValue);
                }
            }
            Settings = inSpecSettings;
            RemoteSettings = remoteSettings;
        }

        /// <summary>
        /// Create a new Update Circuit Settings Command with the new remote settings.
        /// </summary>
        private UpdateCircuitSettingsCommand(Guid deviceId, IReadOnlyDictionary<(EmbryxCircuitSetting, byte), UnitValue> remoteSettings)
        {
            // Settings and ChangedSettings stay null on this path and ValidateOnly is false, so
            // readers must allow for null.
            DeviceId = deviceId;
            RemoteSettings = remoteSettings;
        }

        /// <summary>
        /// The DeviceId.
        /// </summary>
        public Guid DeviceId { get; }

        /// <summary>
        /// The settings that require an update in the database
        /// </summary>
        public HashSet<(string, byte)> ChangedSettings { get; }

        /// <summary>
        /// The Settings for the Device.
        /// </summary>
        public IReadOnlyDictionary<(string, byte), UnitValue> Settings { get; }

        /// <summary>
        /// The settins when confirming after sending a setting change to the device.
        /// </summary>
        public IReadOnlyDictionary<(EmbryxCircuitSetting, byte), UnitValue> RemoteSettings { get; }

        /// <summary>
        /// The command tries to find matching entities.
        /// </summary>
        public bool ValidateOnly { get; }

        /// <summary>
        /// Setting dictionary.
        /// </summary>
        private static readonly Dictionary<string, EmbryxCircuitSetting> settingDictionary = Enum.GetValues(typeof(EmbryxCircuitSetting)).Cast<EmbryxCircuitSetting>()
            .ToDictionary(o => o.ToString(), o => o);
    }
}
