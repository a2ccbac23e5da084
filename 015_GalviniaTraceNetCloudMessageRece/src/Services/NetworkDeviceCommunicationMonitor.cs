/*
 * Tracks when each network device last communicated and turns that into availability updates.
 * Heartbeat messages refresh a shared static map keyed by device id. A timer checks the map every
 * few seconds and sends a network device availability command whenever a device's computed state
 * differs from its stored state. The map is seeded from the database at construction with each
 * active, non-virtual device's stored availability. Separately, a comm_error status message flags
 * a device, and the next other message from that device sends a controller, circuit or sensor
 * availability command.
 */
using Microsoft.Data.SqlClient;
using ServiceStack;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Threading;
using System.Timers;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.MessageReceiver.Processors;
using Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;

namespace Galvinia.TraceNetCloud.MessageReceiver.Services
{
    public class NetworkDeviceCommunicationMonitor : INetworkDeviceCommunicationMonitor
    {
        private readonly string _connectionString;
        private readonly ILogHelper _logHelper;
        private readonly ICommandHandler<UpdateNetworkDeviceAvailabilityCommand> _updateNetworkDeviceAvailabilityCommandHandler;
        private readonly ICommandHandler<UpdateControllerAvailabilityCommand> _updateControllerAvailabilityCommandHandler;
        private readonly ICommandHandler<UpdateCircuitAvailabilityCommand> _updateCircuitAvailabilityCommandHandler;
        private readonly ICommandHandler<UpdateSensorAvailabilityCommand> _updateSensorAvailabilityCommandHandler;
        /// <summary>
        /// Shared across instances. Keys are 16-character ids: database ids as stored, and
        /// heartbeat ids built from the first eight characters padded with zeros.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CommunicationDetail> _deviceAvailability = new ConcurrentDictionary<string, CommunicationDetail>();
        /// <summary>
        /// The stored values are always true; only whether a key is present matters.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> _deviceCommErrors = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Both locks are taken with a zero timeout, so an overlapping refresh or timer tick skips
        /// its work instead of waiting.
        /// </summary>
        private static readonly object _refreshLock = new object();
        private static readonly object _timerTickLock = new object();

        private static readonly System.Timers.Timer _commsErrorTimer = new System.Timers.Timer();
        /// <summary>
        /// These defaults remain in effect when the settings values cannot be read.
        /// </summary>
        private readonly TimeSpan _commsErrorTimeout = TimeSpan.FromMinutes(5);
        private readonly TimeSpan _commsErrorCheckInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Only devices with no end date are loaded, and DISTINCT collapses duplicate rows from the
        /// join.
        /// </summary>
        private const string Sql =
            @"
SELECT DISTINCT
    ExternalId, IsAvailable
FROM dbo.NetworkDevice
    JOIN dbo.Device on NetworkDevice.NetworkDeviceId = Device.DeviceId
WHERE
    EndDate IS NULL
    AND ExternalId NOT LIKE '7F%' -- Ignore virtual bridges
";

        public NetworkDeviceCommunicationMonitor(
            IGenesisServerSettingsProvider genesisServerSettingsProvider,
            ILogHelper logHelper,
            IConnectionStringProvider connectionStringProvider,
            ICommandHandler<UpdateNetworkDeviceAvailabilityCommand> updateNetworkDeviceAvailabilityCommandHandler,
            ICommandHandler<UpdateControllerAvailabilityCommand> updateControllerAvailabilityCommandHandler,
            ICommandHandler<UpdateCircuitAvailabilityCommand> updateCircuitAvailabilityCommandHandler,
            ICommandHandler<UpdateSensorAvailabilityCommand> updateSensorAvailabilityCommandHandler)
        {
            _logHelper = logHelper;
            var settings = genesisServerSettingsProvider.GetConfigSettings();
            _connectionString = connectionStringProvider.DecryptedGenesisServerConnectionString;
            _updateNetworkDeviceAvailabilityCommandHandler = updateNetworkDeviceAvailabilityCommandHandler;
            _updateControllerAvailabilityCommandHandler = updateControllerAvailabilityCommandHandler;
            _updateCircuitAvailabilityCommandHandler = updateCircuitAvailabilityCommandHandler;
            _updateSensorAvailabilityCommandHandler = updateSensorAvailabilityCommandHandler;
            // If reading either value throws, the error is logged and the defaults remain. If only
            // the second read throws, the first value has already been applied.
            try
            {
                _commsErrorTimeout = TimeSpan.FromMilliseconds(settings.MessageReceiverSettings.CommsErrorTimeoutMilliseconds);
                _commsErrorCheckInterval = TimeSpan.FromMilliseconds(settings.MessageReceiverSettings.CommsErrorCheckIntervalMilliseconds);
            }
            catch (Exception e)
            {
                _logHelper.LogError("Error attempting to load the Allowed Gap from the Settings", e);
            }
            // The map is seeded before the timer starts, so the first tick compares against the
            // database availability rather than an empty map.
            RefreshData();
            InitializeTimers();
        }

        public void ProcessHeartbeat(EmbryxMessage message)
        {
            ProcessMessage(message);
        }

        private void ProcessMessage(EmbryxMessage message)
        {
            // Messages without an id, and those with virtual bridge ids, are skipped for both
            // availability tracking and comm error handling.
            if (message.ExternalId.IsNullOrEmpty() || EmbryxIdHelper.IsVirtualBridgeId(message.ExternalId)) return;

            // Concatenate needed to make Id an Enhanced Id because all heartbeat messages come through the Topic as a Standard Id
            _deviceAvailability.AddOrUpdate(message.ExternalId.Substring(0, 8).PadRight(16, '0'), externalId => new CommunicationDetail(externalId, message.MessageTimeStamp), (_, detail) => detail.UpdateDate(message.MessageTimeStamp));

            EvaluateMessageForCommErrors(message);
        }

        private void EvaluateMessageForCommErrors(EmbryxMessage message)
        {
            // A status message with value "comm_error" flags the device under its own id; any later
            // non-status message from that device clears the flag and marks it available.
            if (message.Subject == "config" && message.Properties == "status")
            {
                // The value is compared by its string form, so any value whose ToString gives
                // comm_error counts.
                if ("comm_error".Equals(message.Value.ToString()))
                {
                    _deviceCommErrors.AddOrUpdate(message.ExternalId, _ => true, (_, _) => true);
                }
            }
            else if (_deviceCommErrors.ContainsKey(message.ExternalId))
            {
                // The flag is removed before the command is sent, so later messages from the
                // device send no further command until a new comm_error arrives.
                _deviceCommErrors.TryRemove(message.ExternalId, out _);
                MarkDeviceAvailable(message);
            }
        }

        private void CommsErrorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ProcessDeviceAvailabilities();
        }

        private void ProcessDeviceAvailabilities()
        {
            using (var @lock = new TryLock(_timerTickLock, 0))
            {
                if (!@lock.HasLock) { return; }
                // This is the cutoff time, not the current time. With a five-minute timeout, a
                // device last heard at 10:00 stays available until the first tick after 10:05.
                var now = DateTimeOffset.UtcNow - _commsErrorTimeout;
                foreach (var (id, detail) in _deviceAvailability)
                {
                    // A timeout of zero turns the check off and treats every device as available.
                    var isAvailable = _commsErrorTimeout.TotalMilliseconds == 0 || now < detail.LastCommunicationDate;

                    // A command is sent only when the state changes. For example, a device stored
                    // as unavailable that sends a heartbeat again produces one command with
                    // IsAvailable true.
                    if (detail.IsAvailable == isAvailable) { continue; }

                    detail.UpdateAvailability(isAvailable);
                    var command = new UpdateNetworkDeviceAvailabilityCommand()
                    {
                        ExternalId = id,
                        IsAvailable = isAvailable
                    };
                    _updateNetworkDeviceAvailabilityCommandHandler.Handle(command);
                }
            }
        }

        private void InitializeTimers()
        {
            // The interval is the check interval in milliseconds, 5000 by default, and AutoReset
            // makes the timer fire repeatedly.
            _commsErrorTimer.Interval = _commsErrorCheckInterval.TotalMilliseconds;
            _commsErrorTimer.AutoReset = true;
            _commsErrorTimer.Enabled = true;
            _commsErrorTimer.Elapsed += CommsErrorTimer_Elapsed;
        }

        private void RefreshData()
        {
            using (var @lock = new TryLock(_refreshLock, 0))
            {
                if (!@lock.HasLock) { return; }
                // Each row either adds a new entry or overwrites the availability of an existing
                // one; the entry's last communication date is left unchanged.
                foreach (DataRow dr in ExecuteAndFetchSql().Rows)
                {
                    _deviceAvailability.AddOrUpdate(
                        dr["ExternalId"].ToString(),
                        externalId => new CommunicationDetail(externalId, bool.Parse(dr["IsAvailable"].ToString() ?? string.Empty)),
                        (_, detail) => detail.UpdateAvailability(bool.Parse(dr["IsAvailable"].ToString() ?? string.Empty))
                    );
                }
            }
        }

        private DataTable ExecuteAndFetchSql()
        {
            using (var sqlConnection = new SqlConnection(_connectionString))
            {
                var sqlAdapter = new SqlDataAdapter(new SqlCommand(Sql, sqlConnection));
                var ds = new DataTable();
                // Fill opens and closes the connection itself when the connection is not already
                // open.
                sqlAdapter.Fill(ds);

                return ds;
            }
        }

        private void MarkDeviceAvailable(EmbryxMessage message)
        {
            // The kind of id decides which command is sent. Controller ids are first converted to
            // their controller id, circuit and sensor ids are used as given, and any other kind
            // sends nothing.
            var id = new EmbryxId(message.ExternalId);
            if (id.IsController())
            {
                _updateControllerAvailabilityCommandHandler.Handle(new UpdateControllerAvailabilityCommand(id.ToControllerId().ExternalId, true, message.MessageTimeStamp));
            }
            else if (id.IsCircuit())
            {
                _updateCircuitAvailabilityCommandHandler.Handle(new UpdateCircuitAvailabilityCommand(id.ExternalId, true, message.MessageTimeStamp));
            }
            else if (id.IsSensor())
            {
                _updateSensorAvailabilityCommandHandler.Handle(new UpdateSensorAvailabilityCommand(id.ExternalId, true));
            }
        }
    }
}
