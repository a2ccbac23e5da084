/*
 * Handles panel setting messages by looking up the setting from its normalized topic property and
 * converting the value with that setting's metadata. When the message's context id is "13", the
 * setting is written at once through AddPanelSettingsCommand. Otherwise one SettingDto per mapped
 * device goes to the setting accumulator, as in the other setting processors.
 */
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using UnitValue = Galvinia.TraceNetCloud.Domain.ValueObjects.UnitValue;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings;

public class PanelSettingsMessageProcessor : IPanelSettingsMessageProcessor
{
    private readonly ILogHelper _logHelper;
    private readonly ISettingAccumulator _settingAccumulator;
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly ICommandHandler<AddPanelSettingsCommand> _addPanelSettingsCommandHandler;
    /// <summary>
    /// Keys are each TopicProperty lower-cased with '.' and '/' removed, and only settings whose
    /// metadata has a non-empty TopicProperty are included. A key collision makes ToDictionary
    /// throw during type initialization.
    /// </summary>
    private static readonly Dictionary<string, EmbryxPanelSetting> _settingPropertyLookup;

    static PanelSettingsMessageProcessor()
    {
        _settingPropertyLookup = Enum.GetValues(typeof(EmbryxPanelSetting))
                                     .Cast<EmbryxPanelSetting>()
                                     .Where(o => o.EmbryxSettingMetadata() != null
                                                 && o.EmbryxSettingMetadata().TopicProperty.IsNotNullOrEmpty())
                                     .ToList()
                                     .Cast<EmbryxPanelSetting>()
                                     .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
    }

    public PanelSettingsMessageProcessor(
        ILogHelper logHelper,
        ISettingAccumulator settingAccumulator,
        IDeviceIdCache deviceIdCache,
        ICommandHandler<AddPanelSettingsCommand> addPanelSettingsCommandHandler)
    {
        _logHelper = logHelper;
        _settingAccumulator = settingAccumulator;
        _deviceIdCache = deviceIdCache;
        _addPanelSettingsCommandHandler = addPanelSettingsCommandHandler;
    }

    public void ProcessMessage(EmbryxMessage message)
    {
        // Only lower-casing is applied, so a property that still contains '.' or '/' is not found.
        // Unknown properties are logged and ignored, not thrown.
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
        catch (Exception ex)
        {
            // A conversion failure is logged with the raw value and rethrown, so nothing is stored
            // for this message.
            _logHelper.LogException($"Error Parsing setting: {message.Value}", ex);
            throw;
        }

        var embryxId = new EmbryxId(message.ExternalId);
        
        // 19.ToString("X") is "13", and the comparison ignores case. The same test in
        // SettingsMessageProcessor is what routes controller messages to this processor.
        if (embryxId.ContextId.Equals(19.ToString("X"), StringComparison.InvariantCultureIgnoreCase))
        {
            var unitValue = new UnitValue(message.Unit, value);
            // The command takes a map keyed by setting and device index, so this message becomes a
            // single entry that carries the unit and the converted value.
            var pannelSetting = new Dictionary<(EmbryxPanelSetting Setting, byte DeviceIndex), UnitValue>
            {
                {( setting, message.DeviceIndex ), unitValue }
            }; 
            var addPanelSettingsCommand = new AddPanelSettingsCommand(
                externalId: message.ExternalId,
                settings: pannelSetting);
            _addPanelSettingsCommandHandler.Handle(addPanelSettingsCommand);

            // Returning here keeps the setting out of the accumulator, so on this path it is
            // stored only through the command handler.
            return;
        }
    
        var deviceIds = _deviceIdCache.GetDeviceIds(message.ExternalId);

        // Select is lazy, but the loop below enumerates it once, so each device id yields exactly
        // one DTO.
        var settingCacheDtoList = deviceIds.ToList().Select(deviceId =>
            new SettingDto(deviceId, setting.ToString(), value, message.Unit, message.DeviceIndex)
        );
        
        foreach (var settingCacheDto in settingCacheDtoList)
        {
            _settingAccumulator.AddSetting(settingCacheDto);
        }
    }
}
