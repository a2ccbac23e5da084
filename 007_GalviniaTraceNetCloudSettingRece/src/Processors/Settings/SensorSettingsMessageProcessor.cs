/*
 * Handles sensor setting messages by looking up the lower-cased Properties among settings keyed by
 * their normalized topic property. The value is converted by that setting's metadata, and one
 * SettingDto for each device id mapped to the external id goes to the setting accumulator.
 */
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings;

public class SensorSettingsMessageProcessor : ISensorSettingsMessageProcessor
{
    private readonly ILogHelper _logHelper;
    private readonly ISettingAccumulator _settingAccumulator;
    private readonly IDeviceIdCache _deviceIdCache;
    /// <summary>
    /// Keys are each TopicProperty lower-cased with '.' and '/' removed. Settings without metadata
    /// or a TopicProperty are excluded, and a duplicate key makes the static constructor throw.
    /// </summary>
    private static readonly Dictionary<string, EmbryxSensorSetting> _settingPropertyLookup;

    static SensorSettingsMessageProcessor()
    {
        _settingPropertyLookup = Enum.GetValues(typeof(EmbryxSensorSetting))
                                     .Cast<EmbryxSensorSetting>()
                                     .Where(o => o.EmbryxSettingMetadata() != null
                                                 && o.EmbryxSettingMetadata().TopicProperty.IsNotNullOrEmpty())
                                     .ToList()
                                     .Cast<EmbryxSensorSetting>()
                                     .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
    }

    public SensorSettingsMessageProcessor(
        ILogHelper logHelper,
        ISettingAccumulator settingAccumulator,
        IDeviceIdCache deviceIdCache)
    {
        _logHelper = logHelper;
        _settingAccumulator = settingAccumulator;
        _deviceIdCache = deviceIdCache;
    }

    public void ProcessMessage(EmbryxMessage message)
    {
        // Unknown properties are logged and the message is dropped. Because only lower-casing is
        // applied, a property that still contains '.' or '/' does not match.
        if (!_settingPropertyLookup.TryGetValue(message.Properties.ToLowerInvariant(), out var setting))
        {
            _logHelper.Log("Received unknown Sensor Setting, or known Sensor Setting in an unexpected format: [" + message.Properties + "]");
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
            _logHelper.LogException($"Error Parsing setting: {message.Value}", ex);
            // Rethrowing after logging means no device receives a setting whose value could not be
            // converted.
            throw;
        }
       
        // An external id with no mapped devices produces no settings.
        var deviceIds = _deviceIdCache.GetDeviceIds(message.ExternalId);
        foreach (var deviceId in deviceIds)
        {
	        var settingCacheDto = new SettingDto(deviceId, setting.ToString(), value, message.Unit, message.DeviceIndex);

            _settingAccumulator.AddSetting(settingCacheDto);
        }
    }
}
