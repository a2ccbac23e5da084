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

    /// <summary>
    /// Removes the entry under that compound key; unlike RemoveEntry(message) it parses nothing
    /// from a message, so it never throws for a value that is no alarm state.
    /// </summary>
    public void RemoveEntry(EmbryxAlarmType alarmType, string externalId, int deviceIndex)
    {
        var key = $"{externalId}{alarmType}{deviceIndex}";
        _cacheLock.EnterWriteLock();
        try
        {
            _logHelper.LogTrace($"Attempting to remove cache entry with key: {key}");
            _alarmStates.TryRemove(key, out _);
        }
        finally
        {
            _logHelper.LogTrace("Exiting write lock after removing entry.");
            _cacheLock.ExitWriteLock();
        }
    }
}
