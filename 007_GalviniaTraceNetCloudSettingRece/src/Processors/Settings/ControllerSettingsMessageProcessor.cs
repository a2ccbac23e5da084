/*
 * Maps a controller setting message to setting records for every device tied to its external ID.
 * The steps match the circuit processor, except that the lookup table only holds settings whose
 * metadata and topic property are both present. There is no fallback to the enum name. A value
 * that fails to parse is logged and rethrown, so the accumulator sees no partial output for that
 * message.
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
    public class ControllerSettingsMessageProcessor : IControllerSettingsMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;

        private static readonly Dictionary<string, EmbryxControllerSetting> _settingPropertyLookup =
            Enum.GetValues(typeof(EmbryxControllerSetting))
                .Cast<EmbryxControllerSetting>()
                .Where(o => o.EmbryxSettingMetadata() is not null && o.EmbryxSettingMetadata().TopicProperty.IsNotNullOrEmpty())
                .ToList()
                .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars(['.', '/']),
                    o => o);

        public ControllerSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache)
        {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // Only Properties is normalized here, by lowercasing, so the sender must already omit
            // '.' and '/'.
            if (!_settingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant(), out var controllerSetting))
            {
                _logHelper.Log("Received unknown Controller Setting, or known Controller Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var settingAttribute = controllerSetting.EmbryxSettingMetadata();
            string formattedSettingValue;
            try
            {
                formattedSettingValue = settingAttribute.FromEmbryxMessageData(message.Value);
            }
            catch (Exception e)
            {
                _logHelper.LogException($"Error Parsing setting: {message.Value}", e);
                throw;
            }

            var deviceIds = _deviceIdCache.GetDeviceIds(message.ExternalId);
            // One SettingDto is added per cached device ID, all carrying the same parsed value.
            foreach (var deviceId in deviceIds)
            {
                var settingDto = new SettingDto(deviceId, controllerSetting.ToString(), formattedSettingValue, message.Unit, message.DeviceIndex);
                _settingAccumulator.AddSetting(settingDto);
            }
        }
    }
}
