/*
 * Resolves network device setting messages to EmbryxNetworkDeviceSetting values through a lookup
 * built once per type. It converts the value and adds one SettingDto for each device id the cache
 * maps the message's ExternalId to. Before conversion the value is rendered with ToString and
 * stripped of newlines and surrounding whitespace. ModelCode is the one setting not converted
 * through metadata: its value is parsed as an unsigned integer and expanded by
 * ToGenesisDuoModelCode into a model code string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings {
    public class NetworkDeviceSettingsMessageProcessor : INetworkDeviceSettingsMessageProcessor {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;
        private static readonly Dictionary<string, EmbryxNetworkDeviceSetting> _settingPropertyLookup;

        /// <summary>
        /// Members lacking metadata or a non-empty TopicProperty are left out. Keys are lowercased,
        /// then '.' and '/' are removed, and duplicate keys make ToDictionary throw at type
        /// initialization.
        /// </summary>
        static NetworkDeviceSettingsMessageProcessor() {
            _settingPropertyLookup = Enum.GetValues(typeof(EmbryxNetworkDeviceSetting))
                .Cast<EmbryxNetworkDeviceSetting>()
                .Where(o => o.EmbryxSettingMetadata() is { } attr && attr.TopicProperty.IsNotNullOrEmpty())
                .ToList()
                .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
        }

        public NetworkDeviceSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache) {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message) {
            // A null Properties is looked up as an empty string instead of throwing from
            // ToLowerInvariant. The incoming text is not stripped of '.' or '/'.
            if (!_settingPropertyLookup.TryGetValue(message?.Properties?.ToLowerInvariant() ?? "", out var setting)) {
                _logHelper.Log("Received unknown NetworkDevice Setting, or known NetworkDevice Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var metadata = setting.EmbryxSettingMetadata();
            string parsedValue;
            try {
                if (setting == EmbryxNetworkDeviceSetting.ModelCode) {
                    // Convert.ToUInt32 reads decimal text, so "5081" parses. Non-numeric or
                    // out-of-range text throws, and the catch below logs it with the setting name
                    // and rethrows.
                    var encodedModelcode = Convert.ToUInt32(StringEx.RemoveNewlinesAndTrim(message.Value.ToString()));
                    parsedValue = encodedModelcode.ToGenesisDuoModelCode();
                } else {
                    parsedValue = metadata.FromEmbryxMessageData(StringEx.RemoveNewlinesAndTrim(message.Value.ToString()));
                }
            } catch (Exception exception) {
                _logHelper.LogException($"Error Parsing setting value for {setting}: {message.Value}", exception);
                throw;
            }

            foreach (var deviceId in _deviceIdCache.GetDeviceIds(message.ExternalId)) {
                var settingDto = new SettingDto(deviceId, setting.ToString(), parsedValue, message.Unit, message.DeviceIndex);

                _settingAccumulator.AddSetting(settingDto);
            }
        }
    }
}
