using Galvinia.TraceNetCloud.Domain.Entities.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

/// <summary>
/// Alarms are always stored and loaded against a device id, not on their own.
/// </summary>
public interface IAlarmRepository
{
    void Insert(Guid deviceId, Alarm newAlarmState);
    /// <summary>
    /// Returns only active alarms, which is the set the ack and clear steps work on.
    /// </summary>
    IEnumerable<Alarm> GetActiveAlarmsForDevice(Guid deviceId);
    void Update(Guid deviceId, Alarm activeAlarm);

    /// <summary>
    /// Remove the matching AlarmStates for this deviceId
    /// </summary>
    /// <param name="deviceId"></param>
    void RemoveDeactivatedLiveAlarm(Guid deviceId);
}
