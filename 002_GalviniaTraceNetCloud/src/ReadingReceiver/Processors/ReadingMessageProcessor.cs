/*
 * Turns a reading message into reading records. It resolves the reading type, parses the value as
 * a double and, for each device ID mapped to the external ID, adds a ReadingDto to the
 * accumulator. A message whose type cannot be resolved or whose value is not numeric is dropped
 * without a log.
 */
using System.Globalization;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.ReadingReceiver.Caches;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Readings;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Processors;

public partial class ReadingMessageProcessor : IReadingMessageProcessor, IEmbryxMessageProcessor
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IReadingAccumulator _readingAccumulator;

    public ReadingMessageProcessor(IDeviceIdCache deviceIdCache, IReadingAccumulator readingAccumulator)
    {
        _deviceIdCache = deviceIdCache;
        _readingAccumulator = readingAccumulator;
    }

    public void ProcessMessage(EmbryxMessage message)
    {
        if (!GetReadingType(message, out var readingType)) return;

        // Parsing uses the current culture, so "21.5" gives 21.5 where the decimal separator is a
        // period.
        if (double.TryParse(message.Value.ToString(), out var value))
            RecordReading(message, readingType, value);
    }

    private void RecordReading(EmbryxMessage message, EmbryxReadingType readingType, double value)
    {
        // A blank unit gives 0. A unit found in UnitsStringToValue is looked up by its
        // ToEmbryxUnit form, and any other unit gives 16.
        byte GetServerUnit()
        {
            if (string.IsNullOrWhiteSpace(message.Unit)) return 0;

            return Units.UnitsStringToValue.ContainsKey(message.Unit)
                ? Units.UnitsStringToValue[message.Unit.ToEmbryxUnit()]
                : (byte)16;
        }

        // The external ID is read as hexadecimal to get the serial number, so "1A" gives 26. A
        // non-hex ID records nothing, and no devices mapped to the ID means no readings.
        foreach (var deviceId in _deviceIdCache.GetDeviceIds(message.ExternalId))
            if (long.TryParse(message.ExternalId, NumberStyles.HexNumber, null, out var serialNumber))
            {
                var reading = new ReadingDto(deviceId, serialNumber, (byte)readingType, readingType.ToString(),
                    message.DeviceIndex, message.MessageTimeStamp, value, message.Unit, GetServerUnit());
                _readingAccumulator.AddReading(reading);
            }
    }
}
