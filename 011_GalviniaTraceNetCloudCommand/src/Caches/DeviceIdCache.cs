using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;

namespace Galvinia.TraceNetCloud.Command.Caches;

/// <summary>
/// Two-way lookup between external addresses and internal device IDs, filled in bulk from active
/// devices and topped up per key on a miss.
/// </summary>
public class DeviceIdCache : IDeviceIdCache
{
    private readonly ILogHelper _logHelper;
    private readonly IQueryRunner _queryRunner;
    private readonly int _cacheExpirationMinutes;

    /// <summary>
    /// One external ID can map to several device IDs; keys compare case-insensitively, so "AB" and
    /// "ab" share an entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, HashSet<Guid>> _deviceIdCache;
    private readonly ConcurrentDictionary<Guid, string> _externalIdCache;

    private DateTimeOffset _lastRefreshed = DateTimeOffset.MinValue;
    private readonly object _refreshLock = new();

    // ReSharper disable InconsistentNaming
    private const string BulkSql = "SELECT ExternalId, DeviceId FROM dbo.Device WHERE EndDate IS NULL";
    private const string DeviceIdSql = "SELECT DeviceId FROM dbo.Device WHERE ExternalId = @externalId AND EndDate IS NULL";
    private const string ExternalIdSql = "SELECT TOP(1) ExternalId FROM dbo.Device WHERE DeviceId = @deviceId AND EndDate IS NULL";
    // ReSharper restore InconsistentNaming

    public DeviceIdCache(IGenesisServerSettingsProvider genesisServerSettingsProvider, ILogHelper logHelper, IQueryRunner queryRunner)
    {
        _logHelper = logHelper;
        _queryRunner = queryRunner;
        // Clamped to at least one minute so a zero or negative setting cannot make every call
        // trigger a reload.
        _cacheExpirationMinutes = Math.Max(genesisServerSettingsProvider.GetAppSettings().DeviceIdCacheExpirationMinutes, 1);

        _deviceIdCache = new ConcurrentDictionary<string, HashSet<Guid>>(StringComparer.InvariantCultureIgnoreCase);
        _externalIdCache = new ConcurrentDictionary<Guid, string>();
        // Loads the full snapshot at construction; if that query fails the cache stays empty and
        // the next call retries.
        RefreshCache();
    }

    private bool CacheIsExpired => DateTimeOffset.UtcNow - _lastRefreshed > TimeSpan.FromMinutes(_cacheExpirationMinutes);

    public IEnumerable<Guid> GetDeviceIds(string externalId)
    {
        if (string.IsNullOrWhiteSpace(externalId))
            return Array.Empty<Guid>();

        // Double checked lock.  Check once before to see if we need to
        // refresh the cache, then call RefreshCache which will check again.
        // If the refresh interval has elapsed but another thread has acquired
        // the lock and performed the refresh first then the second check
        // prevent a second refresh of the cache.
        if (CacheIsExpired)
            RefreshCache();

        // A miss queries the database once and caches the result, even an empty set, until the
        // next refresh replaces or drops it.
        return _deviceIdCache.GetOrAdd(externalId, FetchDeviceIds);
    }

    public string GetExternalId(Guid deviceId)
    {
        if (CacheIsExpired)
            RefreshCache();

        // A miss that finds nothing caches null for this device ID until the next refresh removes
        // it.
        return _externalIdCache.GetOrAdd(deviceId, FetchExternalId);
    }

    public void ForceRefresh()
    {
        RefreshCache();
    }

    /// <summary>
    /// The internal cache doesn't contain the externalId.  Perform a targeted database call
    /// to find out whether a matching deviceId exists.
    /// </summary>
    /// <param name="externalId"></param>
    /// <returns></returns>
    private HashSet<Guid> FetchDeviceIds(string externalId)
    {
        try
        {
            var deviceIds = _queryRunner
                .Query<Guid>(DeviceIdSql, new { externalId })
                .ToHashSet();
            
            // TryAdd keeps any mapping already present rather than overwriting it.
            foreach (var deviceId in deviceIds)
            {
                // Proactively add any deviceIds we find to the externalId cache before returning the result.
                _externalIdCache.TryAdd(deviceId, externalId);
            }

            return deviceIds;
        }
        catch (Exception ex)
        {
            _logHelper.LogException($"Failed to fetch device IDs for external ID: {externalId}", ex);
            // A failed lookup yields an empty set, which GetOrAdd then caches like a genuine miss.
            return new HashSet<Guid>();
        }
    }

    /// <summary>
    /// The internal cache doesn't contain the deviceId.  Perform a targeted database call
    /// to find out whether a matching externalId exists.
    /// </summary>
    /// <param name="deviceId"></param>
    /// <returns></returns>
    private string FetchExternalId(Guid deviceId)
    {
        try
        {
            var externalId = _queryRunner
                .Query<string>(ExternalIdSql, new {deviceId})
                .SingleOrDefault();

            if (!string.IsNullOrEmpty(externalId))
            {
                // Proactively add any externalId we find to the deviceId cache before returning the result.
                _deviceIdCache.AddOrUpdate(externalId, new HashSet<Guid>{deviceId}, (_, existing) =>
                {
                    var updated = new HashSet<Guid>(existing) { deviceId };
                    return updated;
                });
            }

            return externalId;
        }
        catch (Exception ex)
        {
            _logHelper.LogException($"Failed to fetch external ID for device ID: {deviceId}", ex);
            return null;
        }
    }

    private void RefreshCache()
    {
        lock (_refreshLock)
        {
            // Only refresh the cache if it is expired.
            // This ensures the cache is only refresh once even if multiple
            // requests are waiting on _refreshLock
            if (!CacheIsExpired)
                return;
            
            try
            {
                var results = _queryRunner
                    .Query<(string ExternalId, Guid DeviceId)>(BulkSql)
                    .ToList();
            
                // _lastRefreshed is only set after a successful update, so a failed reload leaves
                // the cache expired and the next call tries again.
                UpdateCaches(results);

                _lastRefreshed = DateTimeOffset.UtcNow;
            }
            catch (Exception ex)
            {
                _logHelper.LogException("Failed to refresh cache", ex);
            }
        }
    }
    
    private void UpdateCaches(IReadOnlyCollection<(string ExternalId, Guid DeviceId)> results)
    {
        var newDeviceIdMap = results.GroupBy(x => x.ExternalId, StringComparer.InvariantCultureIgnoreCase).ToDictionary(g => g.Key, g => new HashSet<Guid>(g.Select(x => x.DeviceId)), StringComparer.InvariantCultureIgnoreCase);
        // Throws if the bulk query returns the same DeviceId twice; the catch in RefreshCache then
        // logs and skips this refresh.
        var newExternalIdMap = results.ToDictionary(x => x.DeviceId, x => x.ExternalId);
        
        // Proactively remove externalIds not in the new map
        foreach (var externalId in _deviceIdCache.Keys.Except(newDeviceIdMap.Keys).ToList())
            _deviceIdCache.TryRemove(externalId, out _);
        
        // Proactively remove deviceIds not in the new map
        foreach (var deviceId in _externalIdCache.Keys.Except(newExternalIdMap.Keys).ToList())
            _externalIdCache.TryRemove(deviceId, out _);

        // Update existing or add missing entries in _deviceIdCache
        foreach (var kvp in newDeviceIdMap)
            _deviceIdCache.AddOrUpdate(kvp.Key, kvp.Value, (_, _) => kvp.Value);
        
        // Update existing or add missing entries in _externalIdCache
        foreach (var kvp in newExternalIdMap)
            _externalIdCache.AddOrUpdate(kvp.Key, kvp.Value, (_, _) => kvp.Value);
    }
}
