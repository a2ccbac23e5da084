using Galvinia.TraceNetCloud.Domain.Entities.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IReadingRepository
{
    /// <summary>
    /// Readings can only be inserted or removed here.
    /// </summary>
    void Insert(Reading newReading);
    
    /// <summary>
    /// Live readings are tracked in the system for telemetry to the user. At times we get info that the meter is deactivated and hence we should remove it
    /// from our live readings and insert into history.
    /// </summary>
    /// <param name="deviceId"></param>
    void RemoveDeactivatedLiveReading(Guid deviceId);
    /// <summary>
    /// Removes a live reading of one type at one device index, leaving the others.
    /// </summary>
    void RemoveLiveReadingOfType(Guid deviceId, EmbryxReadingType readingType, int deviceIndex);
}
