using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands
{
    /// <summary>
    /// Command to add a circuit setting
    /// </summary>
    /// <param name="externalId">The External Device Id.</param>
    /// <param name="settingType">The type of setting to add.</param>
    /// <param name="value">The setting value.</param>
    /// <param name="unit">The unit of measurement.</param>
    /// <param name="deviceIndex">The external device channel.</param>

    public class AddCircuitSettingCommand(string externalId, EmbryxCircuitSetting settingType, object value, string unit, byte deviceIndex) : ICommand
    {
        /// <summary>
        /// The External Device Id.
        /// </summary>
        public string ExternalId { get; } = externalId;

        /// <summary>
        /// The type of setting to add.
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
        /// The external device channel.
        /// </summary>
        public byte DeviceIndex { get; } = deviceIndex;
    }
}
