/*
 * Maps each circuit setting message to an EmbryxCircuitSetting by its property string and converts
 * the raw value through that setting's metadata. It then hands one SettingDto per device id,
 * resolved from the message's ExternalId, to the setting accumulator. The lookup table is built
 * once in the static constructor and shared by all instances. Unknown properties are logged and
 * dropped, while a value that fails to parse is logged and rethrown.
 */
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Core.Extensions;
using System;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings {
    public class CircuitSettingsMessageProcessor : ICircuitSettingsMessageProcessor {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;

        /// <summary>
        /// Every enum member gets a key: its TopicProperty with '.' and '/' removed, or the member
        /// name when TopicProperty is null, then lowercased. If two members produce the same key,
        /// ToDictionary throws and type initialization fails.
        /// </summary>
        static CircuitSettingsMessageProcessor() {
            SettingPropertyLookup = Enum.GetValues(typeof(EmbryxCircuitSetting))
                .Cast<EmbryxCircuitSetting>()
                .ToDictionary(o => (o.EmbryxSettingMetadata().TopicProperty?.RemoveChars('.', '/') ?? o.ToString()).ToLowerInvariant());
        }

        public CircuitSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache ) {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message) {
            // The incoming Properties is only lowercased, not stripped of '.' or '/', so it
            // matches only when it already arrives in the stripped form.
            if (!SettingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant(), out var setting)) {
                _logHelper.Log("Received unknown Circuit Setting, or known Circuit Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var metadata = setting.EmbryxSettingMetadata();
            string parsedValue;
            try {
                parsedValue = metadata.FromEmbryxMessageData(message.Value);
            } catch (Exception exception) {
                _logHelper.LogException($"Error Parsing setting: {message.Value}", exception);
                throw;
            }

            foreach (var deviceId in _deviceIdCache.GetDeviceIds(message.ExternalId)) {
                // The DTO carries the enum member name rather than the topic string, so downstream
                // code sees one name whatever form the key took.
                var settingDto = new SettingDto(deviceId, setting.ToString(), parsedValue, message.Unit, message.DeviceIndex);

                _settingAccumulator.AddSetting(settingDto);
            }
        }

        private static readonly Dictionary<string, EmbryxCircuitSetting> SettingPropertyLookup;
    }
}
