/*
 * Keeps an in-memory map from device id to registration status, loaded from the database and
 * reloaded by a one-shot timer that each load restarts. The constructor starts the timer and then
 * runs the first load synchronously. Each load queries outside the lock and then swaps in a whole
 * new dictionary under it. Reads, writes, removals and the swap all share one lock. ForceRefresh
 * stops the timer and reloads at once, and the load restarts the timer when it ends.
 */
using Galvinia.Logging.Interface;
using Galvinia.Util.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Caches
{
    internal class DeviceRegistrationCache : IDeviceRegistrationCache
    {
        /// <summary>
        /// For each device with no EndDate, the status comes from the first non-null of its
        /// controller, circuit or sensor row. The status filter is applied after ROW_NUMBER, so if
        /// the newest-created row for a DeviceId has no status, that device is left out even when
        /// an older row has one.
        /// </summary>
        private const string _sqlFetchRegistrationStatuses =
            """

            SELECT DeviceId, RegistrationStatus FROM  (
            	SELECT device.DeviceId
            		,COALESCE(controller.RegistrationStatus, circuit.RegistrationStatus, sensor.RegistrationStatus, NULL) AS RegistrationStatus
            		,ROW_NUMBER() OVER (PARTITION BY device.DeviceId ORDER BY device.CreatedDate DESC) AS RowNumByDeviceIndex
            	FROM dbo.Device device
            		LEFT JOIN dbo.Controller controller ON controller.ControllerId = device.DeviceId
            		LEFT JOIN dbo.Circuit circuit ON circuit.CircuitId = device.DeviceId
            		LEFT JOIN dbo.Sensor sensor ON sensor.SensorId = device.DeviceId
            	WHERE device.EndDate IS NULL
            ) statuses
            WHERE statuses.RegistrationStatus IS NOT NULL AND RowNumByDeviceIndex = 1
            """;

        /// <summary>
        /// Not readonly because every load replaces the whole instance; going through _cacheLock
        /// makes each call use the current instance.
        /// </summary>
        private ConcurrentDictionary<Guid, DeviceRegistrationStatus> _deviceRegistrationStatuses;
        private readonly ILogHelper _logHelper;
        private readonly IQueryRunner _queryRunner;
        private readonly Timer? _refreshTimer;
        private readonly object _cacheLock;
        private readonly string _connectionString;

        public DeviceRegistrationCache(
            ILogHelper logHelper,
            IApplicationSettingsProvider applicationSettingsProvider,
            IQueryRunner queryRunner,
            IConnectionStringProvider connectionStringProvider)
        {
            _deviceRegistrationStatuses = new ConcurrentDictionary<Guid, DeviceRegistrationStatus>();
            _cacheLock = new object();
            _logHelper = logHelper;
            // Appends a 3-second limit on opening a database connection.
            _connectionString = connectionStringProvider.DecryptedGenesisServerConnectionString + ";Connection Timeout=3";
            _queryRunner = queryRunner;

            // Falls back to 300000 ms when there is no provider or the settings are not
            // DeviceReceiverSettings; a value of zero or less leaves _refreshTimer null, so loads
            // happen only here and in ForceRefresh.
            var cacheInvalid = (applicationSettingsProvider?.ReceiverServiceSettings as DeviceReceiverSettings)?.CacheInvalidationMilliseconds ??
                               300000;
            if (cacheInvalid > 0)
            {
                _refreshTimer = new Timer(cacheInvalid);
                _refreshTimer.Elapsed += LoadDeviceRegistrations;
                // Fires once per Start; the load restarts the timer in its finally, so the next
                // timed load is counted from the end of the previous one.
                _refreshTimer.AutoReset = false;
                _refreshTimer.Start();
            }

            LoadDeviceRegistrations(null, null);
        }

        /// <summary>
        /// An entry written here lasts only until the next load replaces the dictionary, unless the
        /// query also returns that device.
        /// </summary>
        public void AddOrUpdateDeviceRegistration(Guid deviceId, DeviceRegistrationStatus registrationStatus)
        {
            lock (_cacheLock)
            {
                _deviceRegistrationStatuses.AddOrUpdate(deviceId, registrationStatus, (_, _) => registrationStatus);
            }
        }

        public bool TryGetDeviceRegistration(Guid deviceId, out DeviceRegistrationStatus registrationStatus)
        {
            lock (_cacheLock)
            {
                return _deviceRegistrationStatuses.TryGetValue(deviceId, out registrationStatus);
            }
        }

        public bool TryRemoveDeviceRegistration(Guid deviceId)
        {
            lock (_cacheLock)
            {
                return _deviceRegistrationStatuses.TryRemove(deviceId, out _);
            }
        }

        public void ForceRefresh()
        {
            _refreshTimer?.Stop();
            LoadDeviceRegistrations(null, null);
        }

        private void LoadDeviceRegistrations(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The database call runs outside the lock so lookups are not blocked while it
                // runs; ToList materialises all rows before the swap.
                var results = _queryRunner.Query<(Guid Id, DeviceRegistrationStatus Status)>(_sqlFetchRegistrationStatuses, connectionString: _connectionString).ToList();

                lock (_cacheLock)
                {
                    // The dictionary constructor throws on duplicate keys; the RowNumByDeviceIndex
                    // = 1 filter yields at most one row per DeviceId.
                    _deviceRegistrationStatuses = new ConcurrentDictionary<Guid, DeviceRegistrationStatus>(results.Select(kvp => new KeyValuePair<Guid, DeviceRegistrationStatus>(kvp.Id, kvp.Status)));
                }
            }
            catch (Exception ex)
            {
                // On failure the previous dictionary stays in place, so lookups keep returning the
                // last loaded data instead of nothing.
                _logHelper.LogException("An error occurred while attempting to update the Device Registration Cache", ex);
            }
            finally
            {
                // Runs after success and failure alike, so a failed load is retried one interval
                // later; with no timer, nothing is scheduled.
                _refreshTimer?.Start();
            }
        }
    }
}
