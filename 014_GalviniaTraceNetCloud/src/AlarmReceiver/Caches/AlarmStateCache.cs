/*
 * Keeps an in-memory map from a compound key (device external id + alarm type + device index) to
 * the latest alarm state and event time. The map is loaded from live alarms of devices with no end
 * date, and a timer reloads it. Incoming messages are turned into a type and a state, and
 * AddOrUpdate reports whether that state is new or changed for its key. A reader-writer lock
 * separates the two kinds of work: a full reload or a device removal takes the write lock, while
 * many per-key updates can run together under the read lock.
 */
using System.Collections.Concurrent;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.AlarmReceiver.Caches;

public partial class AlarmStateCache : IAlarmStateCache, IDisposable
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private readonly ILogHelper _logHelper;
    private readonly System.Timers.Timer _cacheRefreshTimer;
    /// <summary>
    /// The SQL key must match the text built in AddOrUpdate, for example external id "D7", alarm
    /// type name "T" and index 3 both give "D7T3". Stored AlarmType text therefore only lines up
    /// with message keys when it equals the enum member name.
    /// </summary>
    private const string AlarmStateSql =
        """
        SELECT device.ExternalId+liveAlarm.AlarmType+CONVERT(nvarchar, liveAlarm.DeviceIndex) AS [Key], liveAlarm.AlarmState, liveAlarm.EventDate
        FROM dbo.LiveAlarm liveAlarm
            JOIN dbo.Device device ON device.DeviceId = liveAlarm.DeviceId AND device.EndDate IS NULL
        """;

    /// <summary>
    /// Keys are compared case-insensitively, so keys that differ only by letter case refer to the
    /// same entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, (EmbryxAlarmState AlarmState, DateTimeOffset EventDate)> _alarmStates = new(StringComparer.InvariantCultureIgnoreCase);
    /// <summary>
    /// The read lock is held by AddOrUpdate, which the concurrent dictionary already makes safe per
    /// key. The write lock is held by reload and device removal, so neither runs between updates.
    /// </summary>
    private readonly ReaderWriterLockSlim _cacheLock = new ();

    public AlarmStateCache(
        IConnectionStringProvider connectionStringProvider,
        IGatewayIdProvider gatewayIdProvider,
        ILogHelper logHelper,
        IApplicationSettingsProvider applicationSettingsProvider)
    {
        _logHelper = logHelper;
        _logHelper.LogTrace("AlarmStateCache instantiated."); // Log constructor start

        _connectionStringProvider = connectionStringProvider;
        _gatewayIdProvider = gatewayIdProvider;

        var settings = applicationSettingsProvider.ReceiverServiceSettings as Galvinia.TraceNetCloud.Core.Configuration.Settings.AlarmReceiverSettings;
        // This falls back to 5 minutes when the settings are missing, are not receiver settings,
        // or have no value, and it raises anything below 1 minute to 1. For example, a setting of
        // 0 becomes 1.
        var cacheInvalidationMinutes = Math.Max(1, settings?.CacheInvalidationMinutes ?? 5);
        _logHelper.LogTrace($"Cache invalidation set to {cacheInvalidationMinutes} minutes.");

        // The first load runs synchronously, so the cache is filled before the constructor returns
        // and before any timer tick.
        InvalidateCache();

        _cacheRefreshTimer = new System.Timers.Timer
        {
            Interval = TimeSpan.FromMinutes(cacheInvalidationMinutes).TotalMilliseconds,
            Enabled = true,
            AutoReset = true
        };
        // With AutoReset the handler fires every interval on a thread-pool thread. The reload then
        // waits for the write lock like any other caller.
        _cacheRefreshTimer.Elapsed += (_, _) => InvalidateCache();
        _cacheRefreshTimer.Start();
        _logHelper.LogTrace("Cache refresh timer started.");
    }

    /// <summary>
    /// This replaces the whole cache with the database contents while holding the write lock, so
    /// AddOrUpdate callers block until it finishes.
    /// </summary>
    public void InvalidateCache()
    {
        _logHelper.LogTrace("Invalidating cache.");
        _cacheLock.EnterWriteLock();
        try
        {
            void LoadAlarmStates()
            {
                try
                {
                    _logHelper.LogTrace("Loading alarm states from the database.");
                    // The 3-second connect timeout bounds how long an unreachable database can
                    // keep the write lock held.
                    using var connection = new SqlConnection($"{_connectionStringProvider.DecryptedGenesisServerConnectionString};Connection Timeout=3");
                    var results = connection
                        .Query<CurrentAlarmState>(AlarmStateSql)
                        .ToList();

                    _logHelper.LogTrace($"Loaded {results.Count} alarm states from the database.");

                    // Every row is parsed before the clear below, so the old contents are never
                    // dropped for a half-built set. Enum.Parse here is case-sensitive, so stored
                    // state text must match an enum name exactly.
                    var parsedStates = results
                        .Select(alarmState => (alarmState.Key, State: Enum.Parse<EmbryxAlarmState>(alarmState.AlarmState), alarmState.EventDate))
                        .ToList();

                    _logHelper.LogTrace("Clearing current alarm states.");
                    _alarmStates.Clear();

                    parsedStates
                        .ForEach(alarmState =>
                        {
                            // AddOrUpdate rather than Add means that rows whose keys collide,
                            // including ones that differ only by case, do not throw. The last such
                            // row wins.
                            _alarmStates.AddOrUpdate(alarmState.Key,
                                _ => (alarmState.State, alarmState.EventDate),
                                (_, _) => (alarmState.State, alarmState.EventDate));
                        });
                    _logHelper.LogTrace("Alarm states added to cache.");
                }
                catch (Exception ex)
                {
                    // A failed query or an unparseable state is caught here, so the cache keeps its
                    // previous contents until the next reload and the outer handler is not reached.
                    _logHelper.LogException("An error occurred while loading alarm states from the database.", ex);
                }
            }

            LoadAlarmStates();
        }
        catch (Exception e)
        {
            _logHelper.LogException("An error occurred while attempting to load settings from the DB", e);
        }
        finally
        {
            _logHelper.LogTrace("Exiting write lock after cache invalidation.");
            _cacheLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// GetAlarmState throws NotSupportedException for a non-gateway message whose value is not a
    /// known state. That happens before any lock is taken, and the exception reaches the caller.
    /// </summary>
    public bool AddOrUpdate(EmbryxMessage alarmMessage)
    {
        var alarmType = GetAlarmType(alarmMessage);
        var alarmState = GetAlarmState(alarmMessage);

        return AddOrUpdate(alarmType, alarmState, alarmMessage.ExternalId, alarmMessage.DeviceIndex, alarmMessage.MessageTimeStamp);
    }

    /// <summary>
    /// This returns true only when the key is new or its state changes. A null state, or the same
    /// state as cached, returns false and leaves the entry untouched. For example, if Normal is
    /// cached at 10:05 and Acknowledged arrives stamped 10:00, the entry becomes (Acknowledged,
    /// 10:05) and the method returns true.
    /// </summary>
    public bool AddOrUpdate(EmbryxAlarmType alarmType, EmbryxAlarmState? alarmState, string externalId, int deviceIndex, DateTimeOffset timeStamp)
    {
        _logHelper.LogTrace("AddOrUpdate method called.");
        var result = false;

        if (alarmState == null)
        {
            _logHelper.LogTrace("No valid alarm state found, exiting AddOrUpdate.");
            return false;
        }

        var key = $"{externalId}{alarmType}{deviceIndex}";  // Fetching the compound key. External ID, Alarm Type and Index.
        _logHelper.LogTrace($"Generated cache key: {key}");

        // A read lock is enough for this write because it only needs to exclude reloads and device
        // removals, not other per-key updates.
        _cacheLock.EnterReadLock();
        try
        {
            _logHelper.LogTrace("Entering read lock to add or update alarm state.");
            _alarmStates.AddOrUpdate
            (
                key,
                _ =>
                {
                    result = true;
                    return (alarmState.Value, timeStamp);
                },
                (_, state) =>
                {
                    var (currentState, currentTimeStamp) = state;

                    //There is no alarm we are interested in if the states are the same
                    if (alarmState == currentState)
                    {
                        _logHelper.LogTrace("No state change detected, returning current state.");
                        return state;
                    }

                    result = true;
                    // The stored time never moves backwards: the later of the incoming and cached
                    // timestamps is kept.
                    return (alarmState.Value, timeStamp > currentTimeStamp ? timeStamp : currentTimeStamp);
                });
        }
        catch (Exception e)
        {
            _logHelper.LogException("An error occurred while adding or updating alarm state.", e);
            throw;
        }
        finally
        {
            _logHelper.LogTrace("Exiting read lock after add or update.");
            _cacheLock.ExitReadLock();
        }

        return result;
    }

    /// <summary>
    /// This is a Dapper row target, and its property names must match the query's column aliases
    /// Key, AlarmState and EventDate.
    /// </summary>
    protected class CurrentAlarmState
    {
        public string Key { get; set; }
        public string AlarmState { get; set; }
        public DateTimeOffset EventDate { get; set; }
    }

    private static EmbryxAlarmType GetAlarmType(EmbryxMessage message)
    {
        // Properties are parsed case-insensitively. Text that does not parse yields the enum's
        // default value, so such messages share keys with that member.
        return !Enum.TryParse(message.Properties, true, out EmbryxAlarmType alarmType) ? default : alarmType;
    }

    private EmbryxAlarmState? GetAlarmState(EmbryxMessage message)
    {
        _logHelper.LogTrace($"Getting alarm state for message with ExternalId: {message.ExternalId}");

        // The gateway id list is fetched on every call. Messages from a gateway carry a requested
        // action in Suffix instead of a state in Value.
        if (_gatewayIdProvider.GetGatewayIds().Contains(message.RoutingToken))
        {
            _logHelper.LogTrace("Message is from a known gateway, getting requested state.");
            return GetGatewayAlarmRequestedState(message);
        }

        // A null Value gives a null string, so TryParse fails and the method throws.
        if (!Enum.TryParse(message.Value?.ToString(), true, out EmbryxAlarmState parsedAlarmState))
        {
            _logHelper.LogTrace($"Alarm state {message.Value} is not supported, throwing exception.");
            throw new NotSupportedException($"Alarm state {message.Value} is not supported");
        }
        _logHelper.LogTrace($"Retrieved alarm state: {parsedAlarmState}");
        return parsedAlarmState;
    }

    private EmbryxAlarmState? GetGatewayAlarmRequestedState(EmbryxMessage message)
    {
        _logHelper.LogTrace("Determining gateway requested alarm state.");
        // The match is exact and case-sensitive, and any other suffix gives null. A null state
        // makes AddOrUpdate return false and makes RemoveEntry do nothing.
        return message.Suffix switch
        {
            "clear" => EmbryxAlarmState.Normal,
            "ack" => EmbryxAlarmState.Acknowledged,
            _ => null
        };
    }

    /// <summary>
    /// Keys are selected by prefix, because every key starts with the external id. They are copied
    /// to a list before removal so the dictionary is not enumerated while it changes.
    /// </summary>
    public void RemoveEntriesForDevice(string deviceAddress)
    {
        _logHelper.LogTrace($"Removing all cache entries for device with address: {deviceAddress}");
        _cacheLock.EnterWriteLock();
        try
        {
            _alarmStates.Keys
                .Where(key => key.StartsWith(deviceAddress))
                .ToList()
                .ForEach(key => _alarmStates.TryRemove(key, out _));
        }
        finally
        {
            _logHelper.LogTrace("Exiting write lock after removing device entries.");
            _cacheLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// The state is computed only as a filter: a gateway message with an unrecognised suffix
    /// removes nothing. A non-gateway message with an unknown value throws before anything is
    /// removed.
    /// </summary>
    public void RemoveEntry(EmbryxMessage alarmMessage)
    {
        _logHelper.LogTrace($"Removing cache entry for message with ExternalId: {alarmMessage.ExternalId}");
        var alarmState = GetAlarmState(alarmMessage);
        if (alarmState == null)
        {
            _logHelper.LogTrace("No valid alarm state found, exiting RemoveEntry.");
            return;
        }

        RemoveEntry(GetAlarmType(alarmMessage), alarmMessage.ExternalId, alarmMessage.DeviceIndex);
    }

    public bool TryGetCurrentAlarmState(EmbryxMessage alarmMessage, out EmbryxAlarmState alarmState)
    {
        var alarmType = GetAlarmType(alarmMessage);
        return TryGetCurrentAlarmState(alarmType, alarmMessage.ExternalId, alarmMessage.DeviceIndex, out alarmState);
    }

    /// <summary>
    /// Disposing the timer stops further periodic reloads.
    /// </summary>
    public void Dispose()
    {
        _logHelper.LogTrace("Disposing AlarmStateCache.");
        _cacheRefreshTimer?.Dispose();
    }
}
