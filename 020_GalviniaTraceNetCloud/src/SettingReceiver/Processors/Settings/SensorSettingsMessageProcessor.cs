/*
 * Resolves sensor setting messages to EmbryxSensorSetting values through a lookup shared by the
 * type and converts the value with the setting's metadata. It then adds one SettingDto for each
 * device id the cache returns for ExternalId. The incoming property is normalized the same way the
 * keys were built, so topics written with dots or slashes still match.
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
    public class SensorSettingsMessageProcessor : ISensorSettingsMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;

        static SensorSettingsMessageProcessor()
        {
            // Members without metadata or with an empty TopicProperty are skipped. Each key is the
            // lowercased TopicProperty minus '.' and '/', and two members that normalize to the
            // same key make ToDictionary throw during type initialization.
            _settingPropertyLookup = Enum.GetValues(typeof(EmbryxSensorSetting))
                .Cast<EmbryxSensorSetting>()
                .Where(o => o.EmbryxSettingMetadata() is { } attr && attr.TopicProperty.IsNotNullOrEmpty())
                .ToList()
                .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
        }

        public SensorSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache)
        {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // Example: a property "Alarm.High/Temp" becomes "alarmhightemp" and matches the key
            // built from the same topic. A key that still finds no match is logged with the
            // original text and dropped.
            if (!_settingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant().RemoveChars('.', '/'), out var setting))
            {
                _logHelper.Log("Received unknown Sensor Setting, or known Sensor Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var metadata = setting.EmbryxSettingMetadata();
            string parsedValue;
            try
            {
                // A conversion failure is logged with the raw value and rethrown, so no DTO is
                // added for that message.
                parsedValue = metadata.FromEmbryxMessageData(message.Value);
            }
            catch (Exception exception)
            {
                _logHelper.LogException($"Error Parsing setting: {message.Value}", exception);
                throw;
            }

            foreach (var deviceId in _deviceIdCache.GetDeviceIds(message.ExternalId))
            {
                var settingDto = new SettingDto(deviceId, setting.ToString(), parsedValue, message.Unit, message.DeviceIndex);

                _settingAccumulator.AddSetting(settingDto);
            }
        }

        private static readonly Dictionary<string, EmbryxSensorSetting> _settingPropertyLookup;
    }
}
