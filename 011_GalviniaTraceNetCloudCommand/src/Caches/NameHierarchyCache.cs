/*
 * Keeps an in-memory map from device address to a record of site, location, bridge, panel,
 * controller and circuit names, loaded from the procNameHierarchy stored procedure. The
 * constructor loads it once, then starts a timer that reloads it every 15 minutes. Each reload
 * builds a new dictionary and swaps the field reference, so lookups see the old map or the new
 * one, never a half-filled one.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Timers;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Messaging;
using Timer = System.Timers.Timer;

namespace Galvinia.TraceNetCloud.Command.Caches
{
    public class NameHierarchyCache : INameHierarchyCache
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        private ConcurrentDictionary<string, DeviceHierarchy> _deviceNameHierarchy = new();

        /// <summary>
        /// 15 minutes, which InitTimer converts to 900000 ms.
        /// </summary>
        private readonly TimeSpan _refreshInterval = new(0, 15, 0);
        private readonly Timer _refreshTimer = new();
        private readonly object _timerTickLock = new();

        public NameHierarchyCache(IConnectionStringProvider connectionStringProvider)
        {
            _connectionStringProvider = connectionStringProvider;
            // The first load runs before the timer exists, so a failing query throws out of the
            // constructor.
            RefreshTimerTick();
            InitTimer();
        }

        private void InitTimer()
        {
            _refreshTimer.Interval = _refreshInterval.TotalMilliseconds;
            _refreshTimer.Enabled = true;
            _refreshTimer.AutoReset = true;
            _refreshTimer.Elapsed += (_, _) => RefreshTimerTick();
            _refreshTimer.Start();
        }

        private void RefreshTimerTick()
        {
            using var tryLock = new TryLock(_timerTickLock, 0);
            // When HasLock is false the tick returns at once, so an overlapping tick is skipped.
            if (!tryLock.HasLock)
                return;

            using var conn = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            // Keys use the default case-sensitive comparer; a duplicate address makes ToDictionary
            // throw, leaving the previous map in place.
            _deviceNameHierarchy = new ConcurrentDictionary<string, DeviceHierarchy>(conn
                .Query<DeviceHierarchy>("procNameHierarchy", commandType: CommandType.StoredProcedure)
                .ToList().ToDictionary(o => o.DeviceAddress));
        }

        public IHaveDeviceNameHierarchy GetDeviceNameHierarchyByExternalId(string deviceAddress)
        {
            // Unknown addresses give null.
            return _deviceNameHierarchy.TryGetValue(deviceAddress, out var hierarchy) ? hierarchy : null;
        }

        protected class DeviceHierarchy : IHaveDeviceNameHierarchy
        {
            public string? DeviceAddress { get; set; }
            public string? SiteName { get; set; }
            public string? LocationName { get; set; }
            public string? BridgeName { get; set; }
            public string? PanelName { get; set; }
            public string? ControllerName { get; set; }
            public string? CircuitName { get; set; }
        }
    }
}
