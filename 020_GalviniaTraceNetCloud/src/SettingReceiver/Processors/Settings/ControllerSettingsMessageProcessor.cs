/*
 * Resolves a controller setting message to an EmbryxControllerSetting through a lookup table
 * shared by the whole type. It converts the value with that setting's metadata and adds one
 * SettingDto for each device id the cache returns for the message's ExternalId. Unknown or
 * unexpectedly formatted properties are logged and ignored. A conversion failure is logged with
 * the raw value and rethrown, so nothing is accumulated for that message.
 */
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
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

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings
{
    public class ControllerSettingsMessageProcessor : IControllerSettingsMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;

        static ControllerSettingsMessageProcessor()
        {
            // Only members whose metadata exists and has a non-empty TopicProperty get a key, so
            // the rest can never be matched. Keys are lowercased and then stripped of '.' and '/',
            // so a topic "a.b/c" becomes "abc". Duplicate keys make ToDictionary throw during type
            // initialization.
            _settingPropertyLookup = Enum.GetValues(typeof(EmbryxControllerSetting))
                .Cast<EmbryxControllerSetting>()
                .Where(o => o.EmbryxSettingMetadata() is { } attr && attr.TopicProperty.IsNotNullOrEmpty())
                .ToList()
                .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
        }

        public ControllerSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache)
        {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // The incoming property is lowercased but not stripped, so only text already in the
            // stripped form, such as "abc", finds its key.
            if (!_settingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant(), out var setting))
            {
                _logHelper.Log("Received unknown Controller Setting, or known Controller Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var metadata = setting.EmbryxSettingMetadata();
            string parsedValue;
            try
            {
                parsedValue = metadata.FromEmbryxMessageData(message.Value);
            }
            catch (Exception exception)
            {
                _logHelper.LogException($"Error Parsing setting: {message.Value}", exception);
                throw;
            }

            // An ExternalId that maps to no device ids yields no DTOs and writes no log entry.
            foreach (var deviceId in _deviceIdCache.GetDeviceIds(message.ExternalId))
            {
                var settingDto = new SettingDto(deviceId, setting.ToString(), parsedValue, message.Unit, message.DeviceIndex);

                _settingAccumulator.AddSetting(settingDto);
            }
        }

        private static readonly Dictionary<string, EmbryxControllerSetting> _settingPropertyLookup;
    }
}
