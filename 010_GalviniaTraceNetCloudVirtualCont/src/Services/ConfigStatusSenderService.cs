/*
 * Periodically announces, as Embryx config status messages, that steam trace controllers and
 * circuits without sensor mappings are available. ExecuteAsync starts a one-shot
 * System.Timers.Timer, which fires two minutes later. Its handler uses Dapper to read the steam
 * trace circuits from the Genesis server database. It then sends one message per distinct
 * controller and one per circuit with no active sensor mapping. Each send stops and restarts the
 * timer, so the next cycle begins about two minutes after the current one ends. Dispose stops and
 * releases the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Services
{
    internal class ConfigStatusSenderService : BackgroundService
    {
        private readonly ILogHelper _logHelper;
        private readonly IEmbryxMessageSubmitter _messageSubmitter;
        private readonly ISiteIdProvider _siteIdProvider;
        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly System.Timers.Timer _sendStatusMessageTimer;

        /// <summary>
        /// Returns each current steam trace circuit's external id, with HasRtdMappings set to 1
        /// when its row joins an active mapping to a current sensor device. An end-dated circuit
        /// device removes the circuit entirely, while an end-dated mapping or sensor only clears
        /// the flag. DISTINCT merges duplicates from the joins; for example, two active mappings on
        /// one circuit give two identical rows (address, 1), which become one. The column aliases
        /// match the SteamTraceDto parameter names.
        /// </summary>
        private const string _sqlGetSteamTraceAddresses = @"
SELECT DISTINCT circuitdevice.ExternalId AS SteamTraceAddress, CASE WHEN sensordevice.ExternalId IS NULL THEN 0 ELSE 1 END AS HasRtdMappings
FROM Circuit circuit
	JOIN Device circuitdevice ON circuitdevice.DeviceId = circuit.CircuitId AND circuitdevice.EndDate IS NULL
	JOIN Controller controller ON controller.ControllerId = circuit.ControllerId AND controller.ControllerType = 'SteamController'
	LEFT JOIN DeviceSensorMapping devicesensormapping ON devicesensormapping.DeviceId = circuit.CircuitId AND devicesensormapping.EndDate IS NULL
	LEFT JOIN Device sensordevice ON sensordevice.DeviceId = devicesensormapping.SensorId AND sensordevice.EndDate IS NULL
	LEFT JOIN LiveReading sensorreading ON sensorreading.DeviceId = sensordevice.DeviceId AND ReadingType = 'Temperature'";

        public ConfigStatusSenderService(
            ILogHelper logHelper,
            IEmbryxMessageSubmitter messageSubmitter,
            ISiteIdProvider siteIdProvider,
            IConnectionStringProvider connectionStringProvider)
        {
            _logHelper = logHelper;
            _messageSubmitter = messageSubmitter;
            _siteIdProvider = siteIdProvider;
            _connectionStringProvider = connectionStringProvider;
            // AutoReset is false; each send and the end of every cycle restart the timer.
            _sendStatusMessageTimer = new System.Timers.Timer
            {
                Interval = TimeSpan.FromMinutes(2).TotalMilliseconds,
                Enabled = false,
                AutoReset = false
            };

            // Runs on a thread-pool thread. An exception from the database query here is not
            // caught (the timer swallows it), but the timer is restarted after every cycle, also
            // one that threw or found no steam traces.
            _sendStatusMessageTimer.Elapsed += (_, _) =>
            {
                try
                {
                    SendConfigStatusMessages();
                }
                finally
                {
                    _sendStatusMessageTimer.Start();
                }
            };
        }

        /// <summary>
        /// Controller messages are sent first. For three circuits on one controller, Select yields
        /// the same controller id three times and Distinct leaves one message. Then each circuit
        /// whose HasRtdMappings is false gets its own message, addressed by its external id.
        /// </summary>
        private void SendConfigStatusMessages()
        {
            // The query runs once per cycle, and the materialized list is enumerated twice below.
            var steamTraceDtos = GetSteamTraceDtos();

            // Send messages for the controllers of all steam trace circuits
            steamTraceDtos.Select(t => new EmbryxId((string)t.SteamTraceAddress).ToControllerId().ToString()).Distinct()
                .ToList().ForEach(SendConfigStatusMessage);

            // Send messages for any circuits without sensor mappings
            steamTraceDtos.Where(t => !t.HasRtdMappings)
                .ToList()
                .ForEach(o => SendConfigStatusMessage((string)o.SteamTraceAddress));
        }

        private void SendConfigStatusMessage(string externalId)
        {
            _sendStatusMessageTimer.Stop();
            try
            {
                var deviceAddress = new EmbryxId(externalId);
                var payload = new EmbryxPayload(new EmbryxTimestampedValue("available"));
                // The site id is the first one from GetSiteIds, and an empty list makes First
                // throw, which the catch below logs. Circuit addresses use the "circuits" kind and
                // all others use "devices".
                var message = new EmbryxMessage(
                        _siteIdProvider.GetSiteIds().First(),
                        deviceAddress.IsCircuit() ? "circuits" : "devices",
                        externalId,
                        "config",
                        "status",
                        JsonConvert.SerializeObject(payload),
                        0);

                // The returned result and the out value are discarded, so only exceptions reach
                // the log.
                _messageSubmitter.TryPublishTransientMessage(message, out _);
            }
            catch (Exception ex)
            {
                // Catching here keeps one failing id from stopping the loops in
                // SendConfigStatusMessages.
                _logHelper.LogException("An error occurred while attempting to send a status message.", ex);
            }
            finally
            {
                _sendStatusMessageTimer.Start();
            }
        }

        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Returns at once; all work happens in timer callbacks, the first one two minutes
            // after this call.
            _sendStatusMessageTimer.Start();
            return Task.CompletedTask;
        }

        public override void Dispose()
        {
            _sendStatusMessageTimer.Stop();
            _sendStatusMessageTimer.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Dapper fills this struct by matching the query's two column aliases to the constructor
        /// parameter names.
        /// </summary>
        internal record struct SteamTraceDto(DeviceAddress SteamTraceAddress, bool HasRtdMappings);

        private List<SteamTraceDto> GetSteamTraceDtos()
        {
            // Dapper opens the closed connection for the query, and the using statement disposes
            // it when the method returns, after ToList has read every row.
            using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
            return connection.Query<SteamTraceDto>(_sqlGetSteamTraceAddresses).ToList();
        }
    }
}
