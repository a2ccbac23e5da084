/*
 * Records device alarm states in SQL Server through the EF context that the provider currently
 * supplies, and reads them back. Insert appends a history row to Alarm for every call. In the same
 * batch it upserts one LiveAlarm row per device, alarm type and device index. Update forwards to
 * Insert only when the alarm reports changes. GetActiveAlarmsForDevice reads LiveAlarm joined with
 * Device, and RemoveDeactivatedLiveAlarm clears a device's live rows.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Alarms;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories;

public class AlarmRepository : IAlarmRepository
{
    /// <summary>
    /// Static, so one lock serves every instance in the process; it serializes only the live alarm
    /// read, not the inserts, merges or deletes.
    /// </summary>
    private static readonly object _liveReadingLock = new();

    private readonly ILogHelper _logHelper;
    private readonly IEfContextProvider _contextProvider;
    private readonly IUserProvider _userProvider;

    /// <summary>
    /// Deletes every LiveAlarm row of the device, whatever its type, index or state.
    /// </summary>
    private const string _sqlRemoveFromLive = "delete from dbo.LiveAlarm where DeviceId = @DeviceId";
    private const string _sql = @"
    INSERT INTO [dbo].[Alarm] ([ExternalId], [EventDate], [AlarmState], [AlarmType], [CreatedBy], [CreatedDate], [DeviceIndex])
    VALUES (@ExternalId, @EventDate, @AlarmState, @AlarmType, @CreatedBy, @CreatedDate, @DeviceIndex)

    IF @DeviceId IS NOT NULL
    BEGIN
        MERGE dbo.LiveAlarm AS target
        USING (SELECT @DeviceId AS DeviceId, @AlarmType AS AlarmType, @DeviceIndex AS DeviceIndex) AS source
        ON (target.DeviceId = source.DeviceId AND target.AlarmType = source.AlarmType AND target.DeviceIndex = source.DeviceIndex)
        WHEN MATCHED THEN
            UPDATE SET EventDate = @EventDate, AlarmState = @AlarmState, LastUpdatedBy = @CreatedBy, LastUpdatedDate = @CreatedDate
        WHEN NOT MATCHED THEN
            INSERT (DeviceId, EventDate, AlarmState, AlarmType, CreatedBy, CreatedDate, LastUpdatedBy, LastUpdatedDate, DeviceIndex)
            VALUES (@DeviceId, @EventDate, @AlarmState, @AlarmType, @CreatedBy, @CreatedDate, @CreatedBy, @CreatedDate, @DeviceIndex);
    END
";

    public AlarmRepository(ILogHelper logHelper, IEfContextProvider contextProvider, IUserProvider userProvider)
    {
        _logHelper = logHelper;
        _contextProvider = contextProvider;
        _userProvider = userProvider;

        _logHelper.LogTrace("AlarmRepository instantiated.");
    }

    public void Insert(Guid deviceId, Alarm newAlarmState)
    {
        _logHelper.LogTrace($"Insert method called with deviceId: {deviceId} and AlarmState: {newAlarmState.State}");

        // Type and state are stored as enum names via ToString, which GetActiveAlarmsForDevice
        // parses back, so renaming enum members breaks reads of existing rows. A null ExternalId
        // or user name is sent as DBNull so the column gets SQL NULL. CreatedDate is the UTC time
        // of this call, while EventDate comes from the alarm.
        var parameters = new object[]
        {
            new SqlParameter("@EventDate", newAlarmState.EventDate),
            new SqlParameter("@CreatedDate", DateTimeOffset.UtcNow),
            new SqlParameter("@ExternalId", newAlarmState.ExternalId ?? ((object)DBNull.Value)),
            new SqlParameter("@AlarmState", newAlarmState.State.ToString()),
            new SqlParameter("@AlarmType", newAlarmState.Type.ToString()),
            new SqlParameter("@CreatedBy", (object?)_userProvider.GetUserName() ?? DBNull.Value),
            new SqlParameter("@DeviceIndex", newAlarmState.DeviceIndex),
            new SqlParameter("@DisabledPowerState", CircuitPowerStateSetting.Disabled.ToString()),
            new SqlParameter("@SparePowerState", CircuitPowerStateSetting.Spare.ToString()),
            new SqlParameter("@PowerState", EmbryxCircuitSetting.PowerState.ToString()),
            new SqlParameter("@DeviceId", deviceId)
        };

        _logHelper.LogTrace("Executing SQL to insert new alarm state.");
        _contextProvider.CurrentContext.Database.ExecuteSqlRaw(_sql, parameters);
        _logHelper.LogTrace("SQL execution completed for Insert.");
    }

    public IEnumerable<Alarm> GetActiveAlarmsForDevice(Guid deviceId)
    {
        _logHelper.LogTrace($"GetActiveAlarmsForDevice method called with deviceId: {deviceId}");

        var context = _contextProvider.CurrentContext;

        // Only these three states count as active; live rows in any other state are filtered out.
        var activeAlarmStates = new List<string>
        {
            EmbryxAlarmState.Active.ToString(), EmbryxAlarmState.Clearing.ToString(), EmbryxAlarmState.Acknowledging.ToString()
        };

        _logHelper.LogTrace("Acquiring live reading lock.");
        lock (_liveReadingLock)
        {
            _logHelper.LogTrace("Live reading lock acquired.");

            // The join drops alarms of devices whose EndDate is set. The ExternalId returned is
            // the device's, not the alarm's. The query stays deferred until ToList below.
            var alarms = from a in context.LiveAlarm
                         join d in context.Device on a.DeviceId equals d.DeviceId
                         where d.DeviceId == deviceId && d.EndDate == null && activeAlarmStates.Contains(a.AlarmState)
                         select new
                         {
                             d.ExternalId,
                             a.AlarmType,
                             a.AlarmState,
                             a.EventDate,
                             a.DeviceIndex
                         };


            _logHelper.LogTrace("Active alarms fetched from database.");

            // ToList runs the query while the lock is held, but Select is lazy, so the Alarm
            // objects are built after the lock is released, when the caller enumerates. Enum.Parse
            // throws if a stored string is not a member name, for example a null or renamed state.
            return alarms.ToList().Select(o => new Alarm(externalId: o.ExternalId, type: Enum.Parse<EmbryxAlarmType>(o.AlarmType), state: Enum.Parse<EmbryxAlarmState>(o.AlarmState), eventDate: o.EventDate, deviceIndex: o.DeviceIndex));
        }
    }

    public void Update(Guid deviceId, Alarm activeAlarm)
    {
        _logHelper.LogTrace($"Update method called with deviceId: {deviceId} and AlarmState: {activeAlarm.State}");

        // An unchanged alarm writes nothing, not even a history row.
        if (!activeAlarm.HasChanges)
        {
            _logHelper.LogTrace("No changes detected in activeAlarm; exiting Update method.");

            return;
        }

        _logHelper.LogTrace("Changes detected; calling Insert method.");
        // A changed alarm gets the same treatment as a new one: a history row plus a live row
        // upsert.
        Insert(deviceId, activeAlarm);

        _logHelper.LogTrace("Update method completed.");
    }

    public void RemoveDeactivatedLiveAlarm(Guid deviceId)
    {
        _logHelper.LogTrace($"RemoveDeactivatedLiveAlarm method called with deviceId: {deviceId}");

        var parameters = new object[]
        {
            new SqlParameter("@DeviceId", deviceId)
        };

        _logHelper.LogTrace("Executing SQL to remove deactivated live alarm.");
        _contextProvider.CurrentContext.Database.ExecuteSqlRaw(_sqlRemoveFromLive, parameters);
        _logHelper.LogTrace("SQL execution completed for RemoveDeactivatedLiveAlarm.");
    }
}
