/*
 * Keeps two in-memory lookups of each controller's temperature display unit, one keyed by
 * controller id and one by device address, and answers queries from them with a fallback the
 * caller supplies. The constructor loads both maps from SQL Server on the calling thread, then
 * starts a timer that reloads them every 15 minutes. Each reload builds fresh dictionaries and
 * only then swaps the fields, so readers see either the old map or the new one, never a
 * half-filled one. Refreshes are serialized by a lock that does not wait, so an overlapping tick
 * is skipped rather than queued.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Command.Caches
{
    public class ControllerTemperatureDisplayUnitCache : IControllerTemperatureDisplayUnitCache
    {
        private readonly IConnectionStringProvider _connectionStringProvider;

        /// <summary>
        /// Picks one unit per controller from its open (EndDate null) settings of either type whose
        /// value is one of the four unit strings; the row with the latest StartDate ranks 1. A
        /// controller whose device row is closed or that has no such setting is absent, so lookups
        /// for it fall back to the server unit.
        /// </summary>
        private const string ControllerTemperatureDisplayUnitsSql = @"
;WITH CTE AS (
	SELECT d.DeviceId AS ControllerId, ds.CurrentValue AS TemperatureDisplayUnitString, 
	ROW_NUMBER() OVER(PARTITION BY d.DeviceId ORDER BY ds.StartDate DESC) AS rn
	FROM dbo.Controller c
		JOIN dbo.Device d ON d.DeviceId = c.ControllerId AND d.EndDate IS NULL
		JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.ControllerId AND ds.EndDate IS NULL 
                AND (ds.SettingType = 'TemperatureUnitDisplay' OR ds.SettingType = 'TemperatureUnits') 
                AND ds.CurrentValue IN ('degF', 'degC', 'degR', 'K')
)
SELECT ControllerId, TemperatureDisplayUnitString
FROM CTE
WHERE rn = 1
";

        /// <summary>
        /// Picks one unit per ExternalId across all open controllers sharing it: rows are grouped
        /// by ExternalId and unit and ranked by how many rows use each unit, so the most common
        /// unit wins; for example, three degC and one degF give degC. Ties have no further
        /// ordering, so which tied unit ranks 1 is not fixed.
        /// </summary>
        private const string DeviceAddressTemperatureDisplayUnitsSql = @"
;WITH CTE AS (
	SELECT d.ExternalId AS DeviceAddress, ds.CurrentValue AS TemperatureDisplayUnitString, 
	ROW_NUMBER() OVER(PARTITION BY d.ExternalId ORDER BY COUNT(*) DESC) AS rn
	FROM dbo.Controller c
		JOIN dbo.Device d ON d.DeviceId = c.ControllerId AND d.EndDate IS NULL
		JOIN dbo.DeviceSetting ds ON ds.DeviceId = c.ControllerId AND ds.EndDate IS NULL 
                AND (ds.SettingType = 'TemperatureUnitDisplay' OR ds.SettingType = 'TemperatureUnits') 
                AND ds.CurrentValue IN ('degF', 'degC', 'degR', 'K')
	GROUP BY d.ExternalId, ds.CurrentValue
)
SELECT DeviceAddress, TemperatureDisplayUnitString
FROM CTE
WHERE rn = 1
";

        /// <summary>
        /// 15 minutes, applied to the timer as 900000 ms.
        /// </summary>
        private readonly TimeSpan _refreshInterval = new TimeSpan(0, 15, 0);
        private readonly Timer _refreshTimer = new Timer();

        /// <summary>
        /// Guards only RefreshTimerTick; the lookup methods never take it.
        /// </summary>
        private readonly object _timerTickLock = new object();

        /// <summary>
        /// Not readonly: each refresh replaces these references wholesale instead of changing their
        /// contents.
        /// </summary>
        private ConcurrentDictionary<string, Unit> _deviceAddressUnits = new ConcurrentDictionary<string, Unit>();
        private ConcurrentDictionary<Guid, Unit> _controllerIdUnits = new ConcurrentDictionary<Guid, Unit>();

        public ControllerTemperatureDisplayUnitCache(IConnectionStringProvider connectionStringProvider)
        {
            _connectionStringProvider = connectionStringProvider;

            // The first load runs before the timer exists, so both maps are filled once
            // construction returns; if a query throws, construction fails and no timer is started.
            RefreshTimerTick();
            InitTimer();
        }

        private void InitTimer()
        {
            _refreshTimer.Interval = _refreshInterval.TotalMilliseconds;
            _refreshTimer.Enabled = true;
            _refreshTimer.AutoReset = true;

            // Elapsed runs on a thread-pool thread; with AutoReset set, the tick repeats every
            // interval.
            _refreshTimer.Elapsed += (_, _) =>
            {
                RefreshTimerTick();
            };

            _refreshTimer.Start();
        }

        private void RefreshTimerTick()
        {
            // With a timeout of 0, a tick that arrives while another refresh still holds the lock
            // returns at once instead of piling up behind it.
            using var timerTickLock = new TryLock(_timerTickLock, 0);
            if (!timerTickLock.HasLock)
            {
                return;
            }
            using (var sqlConnection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
            {
                // The rn = 1 filter in each query leaves one row per key, which ToDictionary
                // requires because it throws on duplicate keys.
                var controllerIdUnits = new ConcurrentDictionary<Guid, Unit>(sqlConnection
                    .Query<ControllerTemperatureDisplayUnit>(ControllerTemperatureDisplayUnitsSql).ToList().ToDictionary(o => o.ControllerId,
                        o => (Unit)Units.UnitsStringToValue[o.TemperatureDisplayUnitString]));

                var deviceAddressUnits = new ConcurrentDictionary<string, Unit>(sqlConnection
                    .Query<ControllerTemperatureDisplayUnit>(DeviceAddressTemperatureDisplayUnitsSql).ToList().ToDictionary(o => o.DeviceAddress,
                        o => (Unit)Units.UnitsStringToValue[o.TemperatureDisplayUnitString]));

                // The references are swapped only after both queries succeed, so a failed query
                // leaves the previous maps in place.
                _controllerIdUnits = controllerIdUnits;
                _deviceAddressUnits = deviceAddressUnits;
            }

        }

        public Unit GetControllerTemperatureDisplayUnit(EmbryxId deviceAddress, Unit serverUnit)
        {
            // The address is converted with ToControllerId, and its ExternalId is used as the key,
            // which is the same column the address query groups by.
            if (_deviceAddressUnits.TryGetValue(deviceAddress.ToControllerId().ExternalId, out var unit))
                return unit;
            return serverUnit;
        }

        public Unit GetControllerTemperatureDisplayUnit(Guid controllerId, Unit serverUnit)
        {
            if (_controllerIdUnits.TryGetValue(controllerId, out var unit))
                return unit;
            return serverUnit;
        }

        /// <summary>
        /// Row shape that Dapper fills by column name; each query sets only two of the three
        /// properties and leaves the third at its default.
        /// </summary>
        protected class ControllerTemperatureDisplayUnit
        {
            public string DeviceAddress { get; set; }
            public Guid ControllerId { get; set; }
            public string TemperatureDisplayUnitString { get; set; }
        }
    }
}
