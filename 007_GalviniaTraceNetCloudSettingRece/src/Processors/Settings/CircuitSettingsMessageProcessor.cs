/*
 * Turns a circuit setting message into one setting record per device. A static table, built once
 * per process, maps normalized topic properties to circuit settings. The message's property is
 * looked up in that table and its value is parsed by the setting's metadata. The result goes to
 * the accumulator for every device ID the cache returns for the message's external ID.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings
{
    public class CircuitSettingsMessageProcessor : ICircuitSettingsMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;

        /// <summary>
        /// The key is the metadata topic property with '.' and '/' removed, or the enum name if
        /// there is no topic property, lowercased. For example, "Alarm/High.Temp" becomes
        /// "alarmhightemp". If two settings produce the same key, ToDictionary throws while the
        /// type initializes.
        /// </summary>
        private static readonly Dictionary<string, EmbryxCircuitSetting> SettingPropertyLookup =
            Enum.GetValues(typeof(EmbryxCircuitSetting))
                .Cast<EmbryxCircuitSetting>()
                .ToDictionary(o => (o.EmbryxSettingMetadata().TopicProperty?.RemoveChars(['.', '/']) ?? o.ToString()).ToLowerInvariant(),
                    o => o);

        public CircuitSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache)
        {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // Incoming properties are only lowercased, not stripped of '.' or '/', so they must
            // already be in the stripped form to match a key.
            if (!SettingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant(), out var circuitSetting))
            {
                _logHelper.Log("Received unknown Circuit Setting, or known Circuit Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var settingAttribute = circuitSetting.EmbryxSettingMetadata();
            string formattedSettingValue;
            try
            {
                formattedSettingValue = settingAttribute.FromEmbryxMessageData(message.Value);
            }
            catch (Exception e)
            {
                _logHelper.LogException($"Error Parsing setting: {message.Value}", e);
                // A bare throw keeps the original stack trace. Because parsing fails before the
                // device loop, no records are added for this message.
                throw;
            }

            var deviceIds = _deviceIdCache.GetDeviceIds(message.ExternalId);
            // An empty device ID list adds nothing. N IDs add N records that share the same value,
            // unit and device index.
            foreach (var deviceId in deviceIds)
            {
                var settingDto = new SettingDto(deviceId, circuitSetting.ToString(), formattedSettingValue, message.Unit, message.DeviceIndex);
                _settingAccumulator.AddSetting(settingDto);
            }
        }
    }
}
