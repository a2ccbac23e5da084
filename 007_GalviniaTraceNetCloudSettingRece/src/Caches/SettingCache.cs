/*
 * Keeps an in-memory map from a device setting key to its latest value and unit, so callers can
 * tell whether an incoming message changes anything. The map is filled from the current
 * DeviceSetting rows at construction and again each time a one-shot timer fires, which clears the
 * map and reloads it. Each load starts the timer again. AddOrUpdate records message values and
 * reports whether they differ from what was stored.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Collections.Concurrent;
using System.Timers;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using ServiceStack;

namespace Galvinia.TraceNetCloud.SettingReceiver.Caches;

public class SettingCache : ISettingCache
{
    /// <summary>
    /// Keys compare case-insensitively; each value is a (value, unit) pair.
    /// </summary>
    private readonly ConcurrentDictionary<string, (string, string)> _settings =
        new ConcurrentDictionary<string, (string, string)>(StringComparer.InvariantCultureIgnoreCase);
    
    private readonly System.Timers.Timer _cacheRefreshTimer;

    private readonly IConnectionStringProvider _connectionStringProvider;
    
    public SettingCache(IConnectionStringProvider connectionStringProvider,
        IApplicationSettingsProvider applicationSettingsProvider)
    {
        SettingReceiverSettings settings = applicationSettingsProvider.ReceiverServiceSettings as SettingReceiverSettings;
        // Missing or differently typed settings give 5 minutes, and anything below 1 is raised to
        // 1; for example, 0 gives a 60000 ms interval.
        int cacheInvalidationMinutes = Math.Max(1, settings?.CacheInvalidationMinutes ?? 5);
        
        _connectionStringProvider = connectionStringProvider;

        // AutoReset false makes the timer fire once per Start, so it does not fire again until
        // LoadCurrentSettingValues restarts it.
        _cacheRefreshTimer = new System.Timers.Timer
        {
            Interval = TimeSpan.FromMinutes(cacheInvalidationMinutes).TotalMilliseconds,
            Enabled = false,
            AutoReset = false
        };
        _cacheRefreshTimer.Elapsed += (_, _) => InvalidateCache();
        
        // Although startup errors are swallowed, the finally in the load still starts the timer,
        // so a later reload gets another try.
        try
        {
            LoadCurrentSettingValues();
        }
        catch
        {
            // Ignore errors at startup
        }
    }
    
    protected class CurrentSetting
    {
        public string Key { get; init; }
        public string Value { get; init; }
        public string Unit { get; init; }
    }
    
    /// <summary>
    /// Builds the key the same way as AddOrUpdate, running external id, setting type and device
    /// index together; for example ABC, Setpoint and 2 give ABCSetpoint2. Only open rows of devices
    /// without an EndDate are read.
    /// </summary>
    private const string CurrentSettingSql = """
                                             
                                             SELECT device.ExternalId+deviceSetting.SettingType+CONVERT(nvarchar, deviceSetting.DeviceIndex) AS [Key], deviceSetting.CurrentValue AS [Value], deviceSetting.SettingUnit AS Unit
                                             FROM dbo.DeviceSetting deviceSetting
                                                 JOIN dbo.Device device ON device.DeviceId = deviceSetting.DeviceId AND device.EndDate IS NULL
                                             WHERE deviceSetting.EndDate IS NULL
                                             """;

    private void LoadCurrentSettingValues()
    {
        try
        {
            using SqlConnection conn = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            conn.Query<CurrentSetting>(CurrentSettingSql).ToList()
                .ForEach(setting =>
                {
                    _settings.AddOrUpdate(setting.Key,
                        _ => (setting.Value, setting.Unit),
                        (_, _) => (setting.Value, setting.Unit));
                });
        }
        finally
        {
            // Runs even when the query throws, so the refresh cycle keeps going while the
            // exception still leaves the method.
            _cacheRefreshTimer.Start();
        }
    }

    public bool AddOrUpdate(EmbryxMessage message)
    {
        try
        {
            // Messages without an id, property name or value are not cached and report no change.
            if (message?.ExternalId == null || message.Properties == null || message.Value == null)
            {
                return false;
            }

            bool result = false;
            string settingType = message.Properties.ToPascalCase();
            string settingValue = message.Value.ToString();
            string settingUnit = message.Unit;
            string putKey = $"{message.ExternalId}{settingType}{message.DeviceIndex}";

            _settings.AddOrUpdate(putKey,
                _ =>
                {
                    result = true;
                    return (settingValue, settingUnit);
                },
                (_, state) =>
                {
                    // An existing key counts as changed only when the value or unit differs by
                    // ordinal comparison; the new pair is stored either way.
                    result = state.Item1 != settingValue || state.Item2 != settingUnit;
                    return (settingValue, settingUnit);
                });
            return result;
        }
        catch
        {
        }

        return false;
    }

    public void InvalidateCache()
    {
        // Between Clear and the reload, lookups miss, so AddOrUpdate reports a change for any
        // setting it sees in that gap.
        _settings.Clear();
        LoadCurrentSettingValues();
    }

    public void RemoveEntriesForDevice(string deviceAddress)
    {
        // Matches by prefix, so every key that begins with deviceAddress is removed; ToList copies
        // the keys before any removal.
        _settings.Keys.Where(key => key.StartsWith(deviceAddress)).ToList()
            .ForEach(key => _settings.TryRemove(key, out _));
    }
}
