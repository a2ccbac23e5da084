using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Caches;

public partial class AlarmStateCache
{
    /// <summary>
    /// Looks the state up under the same compound key AddOrUpdate writes: external id, alarm type
    /// name, device index. The read lock keeps the lookup out of a running reload.
    /// </summary>
    public bool TryGetCurrentAlarmState(EmbryxAlarmType alarmType, string externalId, int deviceIndex, out EmbryxAlarmState alarmState)
    {
        var key = $"{externalId}{alarmType}{deviceIndex}";
        _logHelper.LogTrace($"Looking up current alarm state for key: {key}");

        _cacheLock.EnterReadLock();
        try
        {
            var found = _alarmStates.TryGetValue(key, out var state);
            alarmState = found ? state.AlarmState : default;
            return found;
        }
        finally
        {
            _cacheLock.ExitReadLock();
        }
    }
}
