/*
 * Keeps an in-memory copy of the settings of the one Swordfish network device and serves gateway
 * id, site ids and temperature unit display from it, falling back to app-settings defaults. The
 * constructor loads once, a timer reloads every 15 minutes, and each forced-refresh method runs
 * the same routine. A refresh stops early if the connection test fails, another refresh holds the
 * lock, or no Swordfish device has settings. Otherwise it builds a new dictionary and swaps it in
 * whole, while site ids are added to one shared set.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System.Collections.Concurrent;
using System.Timers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;

namespace Galvinia.TraceNetCloud.Query.Services;

public class SwordfishSettingProviderService : IGatewayIdProvider, ISiteIdProvider, ISiteSettingsProvider
{
    private readonly IConnectionStringProvider _connectionStringProvider;
    private readonly IConnectionStringTester _connectionStringTester;
    private readonly IAppSettings _genesisServerAppSettings;

    /// <summary>
    /// Dapper fills these properties by matching column names, which is why the SQL aliases
    /// RequestedValue as CurrentValue.
    /// </summary>
    protected class QuerySwordfish
    {
        public Guid NetworkDeviceId { get; set; }
        public string SettingType { get; set; }
        public string CurrentValue { get; set; }
    }

    /// <summary>
    /// For SiteId the requested value comes back as an extra row beside the current one; UNION
    /// drops exact duplicate rows, so when the two agree only one SiteId row remains.
    /// </summary>
    private const string SwordfishSettingsSql = @"
;WITH swordfishSettings AS (
	SELECT nd.NetworkDeviceId, ds.SettingType, ds.CurrentValue, ds.RequestedValue
	FROM [dbo].vwCurrentSettings ds JOIN [dbo].NetworkDevice nd ON ds.DeviceId = nd.NetworkDeviceId AND nd.DeviceType = 'Swordfish'
)
SELECT NetworkDeviceId, SettingType, RequestedValue AS CurrentValue FROM swordfishSettings WHERE SettingType = 'SiteId'
UNION
SELECT NetworkDeviceId, SettingType, CurrentValue FROM swordfishSettings";

    /// <summary>
    /// Replaced as a whole on each successful refresh, so readers on other threads see either the
    /// old or the new set of values, never a half-built one.
    /// </summary>
    private ConcurrentDictionary<EmbryxNetworkDeviceSetting, string> _swordfishSettings = new();

    private readonly HashSet<string> _siteIds = new();
    private readonly TimeSpan _refreshInterval = new(0, 15, 0);
    private readonly System.Timers.Timer _refreshTimer = new();
    private readonly object _timerTickLock = new();

    public SwordfishSettingProviderService(
        IGenesisServerSettingsProvider genesisServerSettingsProvider,
        IConnectionStringProvider connectionStringProvider,
        IConnectionStringTester connectionStringTester)
    {
        _connectionStringProvider = connectionStringProvider;
        _connectionStringTester = connectionStringTester;
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();

        // The first load runs before the timer starts; if it cannot connect, the cache stays empty
        // and the getters return the defaults.
        RefreshTimerTick();
        InitTimer();
    }

    private void InitTimer()
    {
        _refreshTimer.Interval = _refreshInterval.TotalMilliseconds;
        _refreshTimer.Enabled = true;
        // AutoReset repeats the tick every 900,000 ms; System.Timers.Timer raises Elapsed on a
        // thread-pool thread, so a tick can coincide with a forced refresh.
        _refreshTimer.AutoReset = true;
        _refreshTimer.Elapsed += RefreshTimerOnElapsed;
        _refreshTimer.Start();
    }

    private void RefreshTimerOnElapsed(object sender, ElapsedEventArgs e)
    {
        RefreshTimerTick();
    }

    private void RefreshTimerTick()
    {
        // The tester decrypts the string it is given, so it takes the stored (encrypted) form.
        if (!_connectionStringTester.TryTestConnectionString(out _, _genesisServerAppSettings.ConnectionStrings.DefaultConnection))
        {
            return;
        }

        using var tryLock = new TryLock(_timerTickLock, 0);
        // When another refresh already holds the lock, this call returns at once and leaves the
        // cache as it is.
        if (!tryLock.HasLock)
            return;

        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
        var sql = SwordfishSettingsSql;
        // SingleOrDefault allows at most one Swordfish device: none gives null and keeps the old
        // cache, more than one throws InvalidOperationException.
        var swordfishSetting = connection.Query<QuerySwordfish>(sql)
            .GroupBy(o => o.NetworkDeviceId)
            .ToList()
            .SingleOrDefault();

        if (swordfishSetting is null)
            return;

        // New dictionary to swap out with old once we know everything passes
        var newDictionary = new ConcurrentDictionary<EmbryxNetworkDeviceSetting, string>();

        foreach (var setting in swordfishSetting)
        {
            if (Enum.TryParse(setting.SettingType, true, out EmbryxNetworkDeviceSetting key))
            {
                // TryAdd keeps the first value seen for a key, so which SiteId row lands here
                // depends on row order, while _siteIds receives each one.
                newDictionary.TryAdd(key, setting.CurrentValue.RemoveNewlinesAndTrim());
            }

            switch (key)
            {
                case EmbryxNetworkDeviceSetting.SiteId:
                    _siteIds.Add(setting.CurrentValue.RemoveNewlinesAndTrim());
                    break;
                case EmbryxNetworkDeviceSetting.TemperatureUnitDisplay:
                    if (Enum.TryParse(setting.CurrentValue, true, out TemperatureUnitSetting unit))
                    {
                        TemperatureUnitDisplay = unit;
                    }

                    break;
            }
        }

        _swordfishSettings = newDictionary;
    }

    public string GetGatewayId(string externalId)
    {
        if (!_swordfishSettings.TryGetValue(EmbryxNetworkDeviceSetting.GatewayId, out var gatewayId) ||
            string.IsNullOrWhiteSpace(gatewayId))
        {
            return _genesisServerAppSettings.DefaultGatewayId;
        }

        return gatewayId;
    }

    public HashSet<string> GetGatewayIds()
    {
        var gatewayIds = new HashSet<string>
        {
            _swordfishSettings.ContainsKey(EmbryxNetworkDeviceSetting.GatewayId) &&
            !string.IsNullOrWhiteSpace(_swordfishSettings[EmbryxNetworkDeviceSetting.GatewayId])
                ? _swordfishSettings[EmbryxNetworkDeviceSetting.GatewayId]
                : _genesisServerAppSettings.DefaultGatewayId
        };

        return gatewayIds;
    }

    public HashSet<string> GetSiteIds()
    {
        // The dictionary entry only decides whether to fall back to DefaultSiteId; otherwise the
        // shared _siteIds instance is returned, not a copy.
        if (!_swordfishSettings.ContainsKey(EmbryxNetworkDeviceSetting.SiteId) ||
            string.IsNullOrWhiteSpace(_swordfishSettings[EmbryxNetworkDeviceSetting.SiteId]))
        {
            return new HashSet<string> { _genesisServerAppSettings.DefaultSiteId };
        }

        return _siteIds;
    }

    public void ForcedRefreshSiteId()
    {
        RefreshTimerTick();
    }

    public void SetRefreshGatewayId(string newGatewayId)
    {
        // Cheap enough to just refresh the entire thing.
        RefreshTimerTick();
    }

    public TemperatureUnitSetting TemperatureUnitDisplay { get; private set; }

    public void ForceRefresh()
    {
        RefreshTimerTick();
    }
}
