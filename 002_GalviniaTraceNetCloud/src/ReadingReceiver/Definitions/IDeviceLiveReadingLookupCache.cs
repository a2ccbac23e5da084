/*
 * Declares a try-style lookup keyed by device, reading type and index.
 */
using System;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Definitions;

public interface IDeviceLiveReadingLookupCache
{
    bool TryGetLiveReadingIdForReading(Guid deviceId, string readingType, byte deviceIndex, out double liveReadingId);
}
