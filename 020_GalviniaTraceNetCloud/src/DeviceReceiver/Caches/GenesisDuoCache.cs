/*
 * Tracks external ids, matched case-insensitively, each flagged as confirmed (true) or only
 * provisionally added (false). A reload runs once in the constructor and then on a one-shot timer.
 * It removes every confirmed entry, then adds each id the query returns as confirmed, leaving
 * unconfirmed entries untouched. Callers add ids provisionally, confirm them, reject unconfirmed
 * ones or remove them on deletion, and every operation, including the reload, holds one lock.
 * Dispose releases the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.Util.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Caches
{
    public class GenesisDuoCache : IGenesisDuoCache, IDisposable
    {
        /// <summary>
        /// Value true means confirmed, by a reload or by ConfirmGenesisDuoId; false means
        /// provisionally added and still removable by RejectGenesisDuoId. "AB12" and "ab12" are one
        /// entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _knownGenesisDuoIdCache;
        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly IQueryRunner _queryRunner;
        private readonly Timer? _refreshTimer;
        private readonly object _cacheLock;

        /// <summary>
        /// Returns the ExternalId of the network device each current controller points to through
        /// NetworkDeviceId, for controllers whose DeviceType starts with "GenesisDuo"; both device
        /// rows must have no EndDate.
        /// </summary>
        private const string _fetchKnownGenesisDuoControllerExternalIds = """

                                                                          SELECT networkdevice.ExternalId
                                                                          FROM
                                                                          	dbo.Device controllerdevice
                                                                          	JOIN dbo.Controller controller ON controller.ControllerId = controllerdevice.DeviceId
                                                                          	JOIN dbo.Device networkdevice ON networkdevice.DeviceId = controller.NetworkDeviceId
                                                                          WHERE
                                                                          	controllerdevice.EndDate IS NULL AND networkdevice.EndDate IS NULL AND controllerdevice.DeviceType LIKE 'GenesisDuo%'
                                                                          """;

        public GenesisDuoCache(
            IApplicationSettingsProvider appsettingsProvider,
            IQueryRunner queryRunner,
            IConnectionStringProvider connectionStringProvider)
        {
            _knownGenesisDuoIdCache = new ConcurrentDictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            _cacheLock = new object();
            _connectionStringProvider = connectionStringProvider;
            _queryRunner = queryRunner;

            // Falls back to 300000 ms when the settings are not DeviceReceiverSettings; zero or
            // less creates no timer, so only the constructor load runs.
            var loadDeviceRegistrations = (appsettingsProvider.ReceiverServiceSettings as DeviceReceiverSettings)?.CacheInvalidationMilliseconds ??
                                          300000;
            if (loadDeviceRegistrations > 0)
            {
                _refreshTimer = new Timer(loadDeviceRegistrations);
                _refreshTimer.Elapsed += LoadGenesisDuoIds;
                // One-shot; each load restarts the timer in its finally.
                _refreshTimer.AutoReset = false;
                _refreshTimer.Start();
            }

            LoadGenesisDuoIds(null, null);
        }

        private void LoadGenesisDuoIds(object? sender, ElapsedEventArgs? e)
        {
            try
            {
                lock (_cacheLock)
                {
                    // Only confirmed entries are cleared, so pending provisional ids survive a
                    // reload. Example: the cache holds {A:true, B:false} and the query returns [B,
                    // C], giving {B:true, C:true}; if it returns only [C], the result is {B:false,
                    // C:true}.
                    _knownGenesisDuoIdCache
                        .Where(kvp => kvp.Value)
                        .Select(kvp => kvp.Key)
                        .ToList()
                        .ForEach(key =>
                            _knownGenesisDuoIdCache.TryRemove(key, out _));

                    // The query runs inside the lock, so every other cache call waits for it. A
                    // null result counts as empty. If the query throws, the confirmed entries
                    // already removed stay gone until a later load succeeds, and the exception is
                    // not logged.
                    var externalIds = _queryRunner.Query<string>(_fetchKnownGenesisDuoControllerExternalIds, connectionString: _connectionStringProvider.DecryptedGenesisServerConnectionString + 
                                                                                     ";Connection Timeout=3")?.ToList() ?? new();
                    externalIds.ForEach(externalId =>
                        _knownGenesisDuoIdCache.AddOrUpdate(externalId, _ => true, (_, _) => true));
                }
            }
            catch
            {
                // ignore, the service should continue regardless
            }
            finally
            {
                // Reschedules after success or failure, so a failed reload is retried one interval
                // later.
                _refreshTimer?.Start();
            }
        }

        /// <summary>
        /// TryAdd leaves an existing entry unchanged and returns false, so the confirmed argument
        /// applies only to new ids.
        /// </summary>
        public bool AddGenesisDuoId(string externalId, bool confirmed = false)
        {
            lock (_cacheLock)
            {
                return _knownGenesisDuoIdCache.TryAdd(externalId, confirmed);
            }
        }

        public void ConfirmGenesisDuoId(string externalId)
        {
            lock (_cacheLock)
            {
                // Inserts the id as confirmed, or flips an existing entry to confirmed.
                _knownGenesisDuoIdCache.AddOrUpdate(externalId, _ => true, (_, _) => true);
            }
        }

        public void RejectGenesisDuoId(string externalId)
        {
            lock (_cacheLock)
            {
                // Removes only unconfirmed entries; an absent or confirmed id is left alone.
                if (_knownGenesisDuoIdCache.TryGetValue(externalId, out var confirmed) && confirmed == false)
                {
                    _knownGenesisDuoIdCache.Remove(externalId, out _);
                }
            }
        }

        public void Dispose()
        {
            // Only the timer is released; a load already running still completes.
            _refreshTimer?.Dispose();
        }

        public void DuoDeleted(string externalId)
        {
            lock (_cacheLock)
            {
                // Removes the entry whatever its flag; a later reload adds it back as confirmed if
                // the database still lists it.
                _knownGenesisDuoIdCache.TryRemove(externalId, out _);
            }
        }
    }
}
