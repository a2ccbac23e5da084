/*
 * Keeps a memory-cache map from device ID, reading type and device index to a LiveReading ID,
 * filled from the LiveReading table. The constructor loads it once, then a repeating timer reloads
 * it every few minutes. Each reload asks only for rows whose ID is above the largest ID seen so
 * far, so it adds new rows rather than re-reading the table. Lookups take the read lock and
 * reloads take the write lock, so a reload holds back lookups until it ends. Query failures are
 * swallowed and the entries already cached stay.
 */
using Dapper;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Data.SqlClient;
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Caches;

/// <summary>
/// Caches the latest LiveReading ID for each device reading
/// </summary>
public class DeviceLiveReadingLookupCache : IDeviceLiveReadingLookupCache, IDisposable
{
    private bool _disposed;

    private readonly IMemoryCache _cache;
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly ReaderWriterLockSlim _cacheLock = new();
    private readonly System.Timers.Timer _cacheRefreshTimer;

    /// <summary>
    /// High-water mark for incremental loads; it starts at 0, so the first load reads every row
    /// with a positive ID. If it is 500, the next reload only fetches rows with an ID above 500.
    /// </summary>
    private double _maxLiveReadingId;

    public DeviceLiveReadingLookupCache(
        IMemoryCache memoryCache,
        IConnectionStringProvider connectionStringProvider,
        IApplicationSettingsProvider applicationSettingsProvider)
    {
        _cache = memoryCache;
        _connectionStringProvider = connectionStringProvider;

        var alarmReceiverSettings = applicationSettingsProvider.ReceiverServiceSettings as AlarmReceiverSettings;
        // Falls back to 5 minutes when the settings are not AlarmReceiverSettings or the value is
        // null, and raises anything below 1 to 1, so a setting of 0 becomes a one-minute refresh.
        var cacheRefreshInterval = Math.Max(1, alarmReceiverSettings?.CacheInvalidationMinutes ?? 5);

        // Runs synchronously before the timer exists, so lookups made right after construction see
        // the loaded rows unless the query failed.
        LoadCache();
        _cacheRefreshTimer = new System.Timers.Timer
        {
            Interval = TimeSpan.FromMinutes(cacheRefreshInterval).TotalMilliseconds,
            Enabled = true,
            AutoReset = true
        };

        // Refresh at interval in minutes
        _cacheRefreshTimer.Elapsed += (_, _) => LoadCache();
        _cacheRefreshTimer.Start();
    }

    /// <summary>
    /// Get LiveReading TR ID of the reading based on device id, reading type, and device index
    /// </summary>
    /// <param name="deviceId"></param>
    /// <param name="readingType"></param>
    /// <param name="deviceIndex"></param>
    /// <param name="liveReadingId"></param>
    /// <returns>false if not found</returns>
    public bool TryGetLiveReadingIdForReading(Guid deviceId, string readingType, byte deviceIndex, out double liveReadingId)
    {
        // Blocks while a reload holds the write lock.
        _cacheLock.EnterReadLock();
        try
        {
            // Get matching lastLiveReadingID based on device/reading type
            var key = GenerateCacheKey(deviceId, readingType, deviceIndex);
            return _cache.TryGetValue(key, out liveReadingId);
        }
        catch
        {
            // Any failure during lookup is reported as not found with an ID of 0.
            liveReadingId = 0;
            return false;
        }
        finally
        {
            _cacheLock.ExitReadLock();
        }
    }

    /// <summary>
    /// Loads cache with max LiveReading TR ID for matching device/readingType
    /// </summary>
    private void LoadCache()
    {
        // Waits for current lookups to leave and keeps new ones out for the whole database round
        // trip. Timer ticks run on pool threads, so this also keeps two reloads from running at
        // once.
        _cacheLock.EnterWriteLock();
        try
        {
            using var dbConnection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            var newLiveReadings = dbConnection.Query<LiveReadingInfo>(
                "SELECT LiveReadingId, DeviceId, ReadingType, DeviceIndex FROM LiveReading WHERE LiveReadingId > @MaxLiveReadingId",
                new { MaxLiveReadingId = _maxLiveReadingId }).ToList();

            // Rows are not ordered by the query, so for a key that appears more than once the row
            // read last sets the cached value.
            newLiveReadings.ForEach(readingInfo =>
            {
                // Cache current LiveReadingId or override if new discovered
                var key = GenerateCacheKey(readingInfo.DeviceId, readingInfo.ReadingType, readingInfo.DeviceIndex);
                _cache.Set(key, readingInfo.LiveReadingId);
                // Running maximum. With a mark of 500 and rows 510 and 505, the mark goes to 510
                // and stays there.
                _maxLiveReadingId = _maxLiveReadingId < readingInfo.LiveReadingId ? readingInfo.LiveReadingId : _maxLiveReadingId;
            });
        }
        catch
        {
            // Do not crash
        }
        finally
        {
            _cacheLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// The key is the class name, the GUID in upper-case hyphenated form, the reading type and the
    /// index. For example, index 2 with type Temp gives
    /// "DeviceLiveReadingLookupCache:&lt;GUID&gt;-Temp-2". Upper-casing makes the same GUID always
    /// give the same text. The prefix keeps these keys apart from other entries in the shared
    /// memory cache. Reading type is compared case-sensitively.
    /// </summary>
    private static string GenerateCacheKey(Guid deviceId, string readingType, byte deviceIndex)
    {
        var deviceIdKey = deviceId.ToString("D").ToUpper();
        var key = $"{nameof(DeviceLiveReadingLookupCache)}:{deviceIdKey}-{readingType}-{deviceIndex}";
        return key;
    }

    public class LiveReadingInfo
    {
        public double LiveReadingId { get; set; }
        public Guid DeviceId { get; set; }
        public string ReadingType { get; set; } = default!;
        public byte DeviceIndex { get; set; }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The timer is disposed before the lock, so no new reload is scheduled against a lock that is
    /// already gone.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_disposed) return;

        // Dispose of managed resources
        if (disposing)
        {
            // Dispose of the Timer
            _cacheRefreshTimer?.Dispose();
            _cacheLock?.Dispose();
        }

        _disposed = true;
    }
}
