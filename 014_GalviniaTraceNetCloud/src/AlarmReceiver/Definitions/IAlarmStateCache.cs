/*
 * Declares the alarm state cache contract. Message overloads derive the alarm type and state from
 * the message, and explicit overloads take the external id, type and device index that form the
 * cache key.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Definitions;

public interface IAlarmStateCache
{
    bool AddOrUpdate(EmbryxMessage alarmMessage);
    bool AddOrUpdate(EmbryxAlarmType alarmType, EmbryxAlarmState? alarmState, string externalId, int deviceIndex, DateTimeOffset timeStamp);
    void InvalidateCache();
    void RemoveEntriesForDevice(string deviceAddress);
    void RemoveEntry(EmbryxMessage alarmMessage);
    void RemoveEntry(EmbryxAlarmType alarmType, string externalId, int deviceIndex);
    /// <summary>
    /// The out value is meaningful only when the method returns true.
    /// </summary>
    bool TryGetCurrentAlarmState(EmbryxMessage alarmMessage,
        out EmbryxAlarmState alarmState);
    bool TryGetCurrentAlarmState(EmbryxAlarmType alarmType, string externalId, int deviceIndex,
        out EmbryxAlarmState alarmState);
}
