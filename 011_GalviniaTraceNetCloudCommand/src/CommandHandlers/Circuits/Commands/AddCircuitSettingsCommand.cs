using System;
using System.Collections.Generic;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command for adding circuit settings
    /// </summary>
    /// <param name="externalId">The External Circuit Id.</param>
    /// <param name="settings">The Circuit Settings.</param>
    /// <param name="deviceId">The Device Id for the Circuit.</param>
    public class AddCircuitSettingsCommand : ICommand
    {
        /// <summary>
        /// Every unit in the settings is rewritten in place to its Embryx form, so the caller's
        /// UnitValue objects are changed too, not copied.
        /// </summary>
        public AddCircuitSettingsCommand(string externalId, IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> settings, Guid? deviceId = null)
        {
            ExternalId = externalId;
            DeviceId = deviceId;
            Settings = settings;
            // A null settings dictionary throws here, before any property is usable.
            foreach ((EmbryxCircuitSetting _, UnitValue settingValue) in settings)
            {
                settingValue.Unit = settingValue.Unit.ToEmbryxUnit();
            }
        }
        /// <summary>
        /// External Device Id
        /// </summary>
        public string ExternalId { get; }

        /// <summary>
        /// Device Id for the Circuit, if known.
        /// </summary>
        public Guid? DeviceId { get; }

        /// <summary>
        /// The Circuit Settings.
        /// </summary>
        public IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> Settings { get; }
    }
}
