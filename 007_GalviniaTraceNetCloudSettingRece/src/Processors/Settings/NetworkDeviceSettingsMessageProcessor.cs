/*
 * Turns a network device setting message into one SettingDto per device mapped to the message's
 * external id, and passes each DTO to the setting accumulator. The setting is found by its
 * normalized topic property. ModelCode is decoded from a packed integer into a text model code by
 * UnsignedIntExtensions, and every other setting is converted by its metadata.
 */
using System.Text;
using System.ComponentModel;
using ServiceStack;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Caches;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings;

public class NetworkDeviceSettingsMessageProcessor : INetworkDeviceSettingsMessageProcessor
{
    private readonly ILogHelper _logHelper;
    private readonly ISettingAccumulator _settingAccumulator;
    private readonly IDeviceIdCache _deviceIdCache;
    /// <summary>
    /// Built once per type. Keys are each TopicProperty lower-cased with '.' and '/' removed, and
    /// settings without metadata or with an empty TopicProperty are left out. Two keys that collide
    /// after normalizing make ToDictionary throw, which fails the type initializer.
    /// </summary>
    private static readonly Dictionary<string, EmbryxNetworkDeviceSetting> _settingPropertyLookup;

    static NetworkDeviceSettingsMessageProcessor()
    {
        _settingPropertyLookup = Enum.GetValues(typeof(EmbryxNetworkDeviceSetting))
                                    .Cast<EmbryxNetworkDeviceSetting>()
                                    .Where(o => o.EmbryxSettingMetadata() != null
                                                && o.EmbryxSettingMetadata().TopicProperty.IsNotNullOrEmpty())
                                    .ToList()
                                    .Cast<EmbryxNetworkDeviceSetting>()
                                    .ToDictionary(o => o.EmbryxSettingMetadata().TopicProperty.ToLowerInvariant().RemoveChars('.', '/'));
    }

    public NetworkDeviceSettingsMessageProcessor(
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
        // The incoming Properties is only lower-cased, so it matches only if it arrives without
        // '.' or '/'. A null Properties looks up the empty key.
        if (!_settingPropertyLookup.TryGetValue(message?.Properties?.ToLowerInvariant() ?? "", out var setting))
        {
            _logHelper.Log("Received unknown NetworkDevice Setting, or known NetworkDevice Setting in an unexpected format: [" + message.Properties + "]");
            return;
        }

        var metadata = setting.EmbryxSettingMetadata();

        string value;
        try
        {
            // ModelCode is parsed as a uint after trimming, so a non-numeric or negative value
            // throws, and the exception is logged and rethrown below.
            if (setting == EmbryxNetworkDeviceSetting.ModelCode)
            {
                value = Convert.ToUInt32(message.Value.ToString().RemoveNewlinesAndTrim()).ToGenesisDuoModelCode();
            }
            else
            {
                value = metadata.FromEmbryxMessageData(message.Value.ToString().RemoveNewlinesAndTrim());
            }
        }
        catch (Exception ex)
        {
            _logHelper.LogException($"Error Parsing setting value for {setting}: {message.Value}", ex);
            throw;
        }
       
        // Every mapped device id gets its own DTO with the same name, value, unit and device
        // index. An empty result adds nothing.
        var deviceIds = _deviceIdCache.GetDeviceIds(message.ExternalId);
        foreach (var deviceId in deviceIds)
        {
            var settingCacheDto = new SettingDto(deviceId, setting.ToString(), value, message.Unit, message.DeviceIndex);

            _settingAccumulator.AddSetting(settingCacheDto);
        }
    }
}

internal static class UnsignedIntExtensions
{
    /// <summary>
    /// Example: 5 (binary 0101) gives relay fields 01 and 01, zeros for display, monitoring and
    /// approval, and 00 for the LED ring, which produces "GN-D-L-L-0-0-0-NR".
    /// </summary>
    internal static string ToGenesisDuoModelCode(this uint modelCode)
    {
        return ConvertUIntToModelCode(modelCode);
    }

    /// <summary>
    /// Each call consumes its field, so successive calls read adjacent fields. A 4-bit shift uses
    /// mask 15 and the default shift uses mask 3. An empty description appends nothing, so
    /// LEDRing.Limiter adds no segment.
    /// </summary>
    private static void ExtractEnumValueAndShift<T>(ref uint encodedValue, StringBuilder modelCodeBuilder, int shift = 2) where T : Enum
    {
        // Mask to extract the bits for the enum value
        int mask = (1 << shift) - 1;

        // Extract the enum value
        byte enumValue = (byte)(encodedValue & mask);

        // Shift the value
        encodedValue >>= shift;

        // Match the enum value
        string enumValueString = ((T)Enum.ToObject(typeof(T), enumValue)).ToDescription();

        if (!String.IsNullOrEmpty(enumValueString))
        {
            modelCodeBuilder.Append($"-{enumValueString}");
        }
    }

    /// <summary>
    /// Only the low 14 bits are read, so any higher bits do not change the result.
    /// </summary>
    private static string ConvertUIntToModelCode(uint encodedModelCode)
    {
        StringBuilder modelCode = new("GN-D"); // Initial fixed part

        // Extracting bits 0-1 (first two bits)
        ExtractEnumValueAndShift<RelayType>(ref encodedModelCode, modelCode);

        // Extracting bits 2-3 (next two bits)
        ExtractEnumValueAndShift<RelayType>(ref encodedModelCode, modelCode);

        // Extracting bits 4-5 (next two bits)
        ExtractEnumValueAndShift<Display>(ref encodedModelCode, modelCode);
        
        // Extracting bits 6-7 (next two bits)
        ExtractEnumValueAndShift<Monitoring>(ref encodedModelCode, modelCode);
       
        // Extracting bits 8-11 (next four bits)
        ExtractEnumValueAndShift<Approval>(ref encodedModelCode, modelCode, 4);
        
        // Extracting bits 12-13 (next two bits)
        ExtractEnumValueAndShift<LEDRing>(ref encodedModelCode, modelCode);

        return modelCode.ToString();
    }

    
    /// <summary>
    /// Each member's Description is the text appended to the model code.
    /// </summary>
    private enum RelayType : byte
    {
        [Description("0")]
        None = 0b00,
        [Description("L")]
        Limiter = 0b01,
        [Description("S")]
        SSR = 0b10,
        [Description("M")]
        Mechanical = 0b11,
    }

    private enum Display : byte
    {
        [Description("0")]
        None = 0b00,
        [Description("M")]
        Monochrome = 0b01,
        [Description("T")]
        Touch = 0b11,
    }

    private enum Monitoring : byte
    {
        [Description("0")]
        None = 0b00,
        [Description("C")]
        Current = 0b11,
    }

    private enum Approval : byte
    {
        [Description("0")]
        Class1Div2 = 0b0000,
        [Description("Z")]
        Class1Div2Zone2 = 0b0011,
    }

    private enum LEDRing : byte
    {
        [Description("NR")]
        None = 0b00,
        [Description("")]
        Limiter = 0b01,
    }
}
