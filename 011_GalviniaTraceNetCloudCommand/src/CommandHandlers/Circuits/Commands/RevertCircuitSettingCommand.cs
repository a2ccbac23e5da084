using System;

using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to revert a circuit setting
    /// </summary>
    /// <param name="circuitId">The Device Id.</param>
    /// <param name="settingType">The type of setting to revert.</param>
    /// <param name="value">The setting value.</param>
    /// <param name="unit">The unit of measurement.</param>
    /// <param name="deviceIndex">The device channel.</param>

    public class RevertCircuitSettingCommand(Guid circuitId, EmbryxCircuitSetting settingType, object value, string unit, byte deviceIndex) : ICommand
    {
        /// <summary>
        /// The Device Id.
        /// </summary>
        public Guid CircuitId { get; } = circuitId;

        /// <summary>
        /// The type of setting to revert.
        /// </summary>
        public EmbryxCircuitSetting SettingType { get; } = settingType;

        /// <summary>
        /// The setting value.
        /// </summary>
        public object Value { get; } = value;

        /// <summary>
        /// The unit of measurement.
        /// </summary>
        public string Unit { get; } = unit;

        /// <summary>
        /// The device channel.
        /// </summary>
        public byte DeviceIndex { get; } = deviceIndex;
    }
}
