/*
 * Resolves panel setting messages to EmbryxPanelSetting values through a shared lookup and
 * converts the value with the setting's metadata. The result then goes one of two ways, depending
 * on the context id parsed from ExternalId. Messages in context "13" go straight to the
 * AddPanelSettingsCommand handler as a single-entry settings map. All other messages become
 * SettingDtos, one per device id from the cache, which are added to the accumulator. Unknown
 * properties are logged and dropped, and conversion failures are logged and rethrown before either
 * route runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using UnitValue = Galvinia.TraceNetCloud.Domain.ValueObjects.UnitValue;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings
{
    public class PanelSettingsMessageProcessor : IPanelSettingsMessageProcessor
    {
        private readonly ILogHelper _logHelper;
        private readonly ISettingAccumulator _settingAccumulator;
        private readonly IDeviceIdCache _deviceIdCache;
        private readonly ICommandHandler<AddPanelSettingsCommand> _addPanelSettingsCommandHandler;

        static PanelSettingsMessageProcessor()
        {
            // Only members with metadata and a non-empty TopicProperty get a key, which is
            // lowercased and then stripped of '.' and '/'. Duplicate keys throw during type
            // initialization.
            _settingPropertyLookup = Enum.GetValues(typeof(EmbryxPanelSetting))
                .Cast<EmbryxPanelSetting>()
                .Where(o => o.EmbryxSettingMetadata() is { } attr && attr.TopicProperty.IsNotNullOrEmpty())
                .ToList()
                .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
        }

        public PanelSettingsMessageProcessor(ILogHelper logHelper, ISettingAccumulator settingAccumulator, IDeviceIdCache deviceIdCache, ICommandHandler<AddPanelSettingsCommand> addPanelSettingsCommandHandler)
        {
            _logHelper = logHelper;
            _settingAccumulator = settingAccumulator;
            _deviceIdCache = deviceIdCache;
            _addPanelSettingsCommandHandler = addPanelSettingsCommandHandler;
        }

        public void ProcessMessage(EmbryxMessage message)
        {
            // The incoming property is only lowercased, so it must already lack '.' and '/' to
            // match a key.
            if (!_settingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant(), out var setting))
            {
                _logHelper.Log("Received unknown Panel Setting, or known Panel Setting in an unexpected format: [" + message.Properties + "]");
                return;
            }

            var metadata = setting.EmbryxSettingMetadata();
            string value;
            try
            {
                value = metadata.FromEmbryxMessageData(message.Value);
            }
            catch (Exception exception)
            {
                _logHelper.LogException($"Error Parsing setting: {message.Value}", exception);
                throw;
            }
            var embryxId = new EmbryxId(message.ExternalId);
            // 19 formatted as hex is "13"; only a context id equal to that string takes the
            // command path.
            if (embryxId.ContextId.Equals(19.ToString("X"), StringComparison.InvariantCultureIgnoreCase))
            {
                var unitValue = new UnitValue(message.Unit, value);
                // The map is keyed by setting and DeviceIndex, so the same setting on different
                // device indexes stays distinct. The command is built from ExternalId, not from
                // the cached device ids.
                var settingValues = new Dictionary<(EmbryxPanelSetting, byte), UnitValue>
                    {{(setting, message.DeviceIndex), unitValue}};

                var command = new AddPanelSettingsCommand(message.ExternalId, settingValues);

                _addPanelSettingsCommandHandler.Handle(command);
            }
            else
            {
                // ToList fetches the device ids once; the DTOs are then built lazily as the loop
                // below enumerates them.
                var deviceIds = _deviceIdCache.GetDeviceIds(message.ExternalId).ToList();
                var settingDtos = deviceIds.Select(deviceId => new SettingDto(deviceId, setting.ToString(), value, message.Unit, message.DeviceIndex));
            
                foreach (var settingDto in settingDtos)
                {
                    _settingAccumulator.AddSetting(settingDto);
                }
            }
        }

        private static readonly Dictionary<string, EmbryxPanelSetting> _settingPropertyLookup;
    }
}
