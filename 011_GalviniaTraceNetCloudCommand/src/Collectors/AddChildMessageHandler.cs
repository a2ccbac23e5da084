/*
 * Sends addChild configuration messages one at a time. Messages are queued under the child
 * device's ID, and the head is published with a one-shot timer started. The next message is
 * released when that device reports Registered or when the timer elapses. On construction the
 * queue is seeded from the database, and a later Registered device gets its own addChild queued. A
 * timeout marks the waiting device TimedOut through the command handler for its type. One lock
 * guards the queue, the in-flight key, the send time and the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Timer = System.Timers.Timer;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Command.Productions;
using Galvinia.Util.Interfaces;
using EmbryxEnums = Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Command.Collectors
{
    public class AddChildMessageHandler : IAddChildMessageHandler, IEmbryxMessageHandler, IDeviceRegistrationListener
    {
        private readonly ILogHelper _logHelper;
        private readonly IEmbryxMessageSubmitter _embryxMessageSubmitter;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly IConnectionStringProvider _connectionStringProvider;
        /// <summary>
        /// Key of the message now awaiting registration; null means nothing is in flight, so the
        /// next enqueue publishes at once.
        /// </summary>
        private string _currentExternalId;
        /// <summary>
        /// Local time the current message was published; AddChildTimeout ignores elapsed signals
        /// earlier than this.
        /// </summary>
        private DateTime _currentSentAt;
        
        /// <summary>
        /// With AutoReset false the timer fires at most once per Start, and it is started once for
        /// each released message.
        /// </summary>
        private readonly Timer _timeoutTimer;
        /// <summary>
        /// Lists live controllers and circuits with RegistrationStatus NotRegistered or Registered,
        /// plus TimedOut circuits whose current PowerState is Disabled or Spare. Rows come oldest
        /// CreatedDate first, and UNION drops repeated rows.
        /// </summary>
        private const string SqlGetPendingExternalIds = @"
SELECT pending.ExternalId FROM (
	SELECT d.ExternalId, c.CreatedDate
	FROM dbo.Controller c
        JOIN dbo.Device d ON d.DeviceId = c.ControllerId
	WHERE d.EndDate IS NULL AND RegistrationStatus IN ('NotRegistered', 'Registered')
	UNION
	SELECT d.ExternalId, c.CreatedDate
	FROM dbo.Circuit c
        JOIN dbo.Device d ON d.DeviceId = c.CircuitId
	WHERE d.EndDate IS NULL AND RegistrationStatus IN ('NotRegistered', 'Registered') AND SUBSTRING(d.ExternalId, 9, 2) <> '12' -- Exclude T2000 Circuits
	UNION
	SELECT d.ExternalId, c.CreatedDate FROM dbo.Circuit c 
	    JOIN dbo.Device d ON c.CircuitId = d.DeviceId AND d.EndDate IS NULL
	    JOIN (SELECT * FROM dbo.DeviceSetting WHERE SettingType = 'PowerState' AND CurrentValue IN ('Disabled', 'Spare') AND EndDate IS NULL) dsc ON dsc.DeviceId = c.CircuitId
    WHERE c.RegistrationStatus = 'TimedOut'
) pending
ORDER BY CreatedDate";

        /// <summary>
        /// Pairs of child external ID and its addChild message, released in FIFO order.
        /// </summary>
        private readonly ObservableConcurrentQueue<KeyValuePair<string, EmbryxMessage>> _pendingMessages = new ObservableConcurrentQueue<KeyValuePair<string, EmbryxMessage>>();
        /// <summary>
        /// C# lock is reentrant, so methods here that call each other while holding it do not
        /// deadlock.
        /// </summary>
        private readonly object _lock = new object();

        public AddChildMessageHandler(
            ILogHelper logHelper,
            IEmbryxMessageSubmitter embryxMessageSubmitter,
            IServiceScopeFactory serviceScopeFactory,
            IConnectionStringProvider connectionStringProvider,
            IGenesisServerSettingsProvider genesisServerSettingsProvider)
        {
            _logHelper = logHelper;
            _embryxMessageSubmitter = embryxMessageSubmitter;
            _serviceScopeFactory = serviceScopeFactory;
            _connectionStringProvider = connectionStringProvider;
            var config = genesisServerSettingsProvider.GetConfigSettings();
            // The setting in seconds becomes milliseconds, and 0 means the 30 s default: 45 gives
            // 45000 ms, 0 gives 30000 ms.
            var timeoutLength = (config.BlazorUISettings.DeviceRegistrationTimeoutLengthSeconds != 0 ? config.BlazorUISettings.DeviceRegistrationTimeoutLengthSeconds : 30) * 1000;
            _timeoutTimer = new Timer
            {
                AutoReset = false,
                Enabled = false,
                Interval = timeoutLength
            };
            _timeoutTimer.Elapsed += AddChildTimeout;
            // Subscribed before the reload, so messages seeded from the database already reach
            // PendingMessagesOnContentChanged.
            _pendingMessages.ContentChanged += PendingMessagesOnContentChanged;
            ReLoadPendingDevicesFromDb();
        }
        
        /// <summary>
        /// Queues an addChild for each device from SqlGetPendingExternalIds, in query order,
        /// through Handle so each is keyed like an incoming message. The load runs under _lock, and
        /// only a SqlException is caught and logged.
        /// </summary>
        private void ReLoadPendingDevicesFromDb()
        {
            lock (_lock)
            {
                try
                {
                    using var conn = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
                    {
                        var externalIds = conn
                            .Query<string>(SqlGetPendingExternalIds)
                            .ToList();

                        using var serviceScope = _serviceScopeFactory.CreateScope();
                        {
                            var gatewayIdProvider = serviceScope.ServiceProvider
                                .GetService<IGatewayIdProvider>();

                            foreach (var externalId in externalIds)
                            {
                                var message = CreateAddChildMessage(new EmbryxId(externalId), gatewayIdProvider);
                                Handle(message);
                            }
                        }
                    }
                }
                catch (SqlException e)
                {
                    _logHelper.LogException("Error connecting to database.", e);
                }
            }
        }

        /// <summary>
        /// Returns true once the message is queued, so EmbryxMessageCollector will not publish it
        /// itself. A null message, a Properties value other than addChild or a parse failure
        /// returns false.
        /// </summary>
        public bool Handle(EmbryxMessage message)
        {
            lock (_lock)
            {
                if (message == null || message.Properties != "addChild") return false;

                try
                {
                    // Assumes the message is a GalviniaMessage whose payload carries data.ID; a
                    // failed cast or parse is logged and returns false.
                    dynamic payload = JObject.Parse(((GalviniaMessage)message).Payload);
                    // The key is the payload's data.ID, later compared with the externalId passed
                    // to DeviceRegistrationChanged.
                    _pendingMessages.Enqueue(new KeyValuePair<string, EmbryxMessage>(payload.data.ID.ToString(), message));
                    return true;
                }
                catch (Exception ex)
                {
                    _logHelper.LogException("Error occurred while trying to collect an Add Child message", ex);
                }

                return false;
            }
        }
        
        /// <summary>
        /// Registered for the awaited device ends the wait and releases the next message, while
        /// Registered for any other device queues a new addChild for it. Every other status is
        /// ignored, and any running timer keeps running.
        /// </summary>
        public void DeviceRegistrationChanged(Guid deviceId, string externalId, DeviceRegistrationStatus newStatus)
        {
            lock (_lock)
            {
                if (_currentExternalId == externalId && newStatus == DeviceRegistrationStatus.Registered)
                {
                    // Stopping first leaves the timer idle when ReleaseNextAddChildMessage starts
                    // it for the next message.
                    _timeoutTimer.Stop();
                    ReleaseNextAddChildMessage();
                    return;
                }
                
                if (newStatus == DeviceRegistrationStatus.Registered)
                {
                    // If device is Controller or Circuit then check parent setting.
                    var embryxId = new EmbryxId(externalId);
                    // ContextId is read as hex, e.g. "1A" parses to 26 before the cast; a non-hex
                    // value throws out of this method.
                    var contextIdValue = (EmbryxEnums.Contexts)int.Parse(embryxId.ContextId, System.Globalization.NumberStyles.HexNumber);
                    if (embryxId.IsController() && !contextIdValue.ControllerProperties().SendControllerAddChild)
                    {
                        return;
                    }

                    if (embryxId.IsCircuit() && !contextIdValue.ControllerProperties().SendCircuitAddChild)
                    {
                        return;
                    }
                    
                    using var serviceScope = _serviceScopeFactory.CreateScope();
                    {
                        var gatewayIdProvider = serviceScope.ServiceProvider
                            .GetService<IGatewayIdProvider>();
                        
                        // Queued through Handle, so it joins the same FIFO and waits its turn.
                        var message = CreateAddChildMessage(new EmbryxId(externalId), gatewayIdProvider);
                        Handle(message);
                    }
                }
            }
        }

        /// <summary>
        /// Publishing starts only when idle; while a message is in flight, new entries wait for a
        /// registration or a timeout to release them.
        /// </summary>
        private void PendingMessagesOnContentChanged(object sender, NotifyConcurrentQueueChangedEventArgs<KeyValuePair<string, EmbryxMessage>> args)
        {
            lock (_lock)
            {
                if (args.Action == NotifyConcurrentQueueChangedAction.Enqueue && _currentExternalId == null)
                {
                    ReleaseNextAddChildMessage();
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread: it releases the next message and marks the device that did not
        /// register in time as TimedOut.
        /// </summary>
        private void AddChildTimeout(object sender, ElapsedEventArgs e)
        {
            string externalId;
            
            lock (_lock)
            {
                // A signal raised before the current send, or with nothing in flight, is stale.
                if (_currentExternalId == null || e.SignalTime < _currentSentAt) return;
                // Captured before ReleaseNextAddChildMessage overwrites _currentExternalId with
                // the next key.
                externalId = _currentExternalId;
                ReleaseNextAddChildMessage();
            }

            // Runs outside the lock, so the status update does not block new enqueues.
            ChildTimedOut(externalId);
        }
        
        private void ReleaseNextAddChildMessage()
        {
            var pair = new KeyValuePair<string, EmbryxMessage>();

            lock (_lock)
            {
                if (!_pendingMessages.TryDequeue(out pair))
                {
                    // In the idle state the next enqueue triggers a release through
                    // PendingMessagesOnContentChanged.
                    _currentExternalId = null;
                    return;
                }

                _currentExternalId = pair.Key;
                // The publish result is discarded, so the timer starts whether or not the publish
                // succeeded.
                _embryxMessageSubmitter.TryPublishTransientMessage(pair.Value, out _);
                // Stamped before Start, so AddChildTimeout can tell signals from this start apart
                // from older ones.
                _currentSentAt = DateTime.Now;
                _timeoutTimer.Start();
            }
        }

        /// <summary>
        /// Sets TimedOut through the status command handler that matches the device type. An ID
        /// that is not a controller, circuit or sensor is left unchanged.
        /// </summary>
        private void ChildTimedOut(string externalId)
        {
            var embryxId = new EmbryxId(externalId);
            using var serviceScope = _serviceScopeFactory.CreateScope();
            {
                if (embryxId.IsController())
                {
                    var updateRegistrationStatusCommandHandler = serviceScope.ServiceProvider
                        .GetService<ICommandHandler<UpdateControllerRegistrationStatusCommand>>();
                    updateRegistrationStatusCommandHandler.Handle(
                        new UpdateControllerRegistrationStatusCommand(externalId, DeviceRegistrationStatus.TimedOut));
                    return;
                }
                
                if (embryxId.IsCircuit())
                {
                    var updateRegistrationStatusCommandHandler = serviceScope.ServiceProvider
                        .GetService<ICommandHandler<UpdateCircuitRegistrationStatusCommand>>();
                    updateRegistrationStatusCommandHandler.Handle(
                        new UpdateCircuitRegistrationStatusCommand(externalId, DeviceRegistrationStatus.TimedOut));
                    return;
                }
                
                if (embryxId.IsSensor())
                {
                    var updateRegistrationStatusCommandHandler = serviceScope.ServiceProvider
                        .GetService<ICommandHandler<UpdateSensorRegistrationStatusCommand>>();
                    updateRegistrationStatusCommandHandler.Handle(
                        new UpdateSensorRegistrationStatusCommand(externalId, DeviceRegistrationStatus.TimedOut));
                }
            }
        }

        /// <summary>
        /// Builds the message addressed to the device's parent, routed by the gateway ID of the
        /// device's controller. The payload type is "device" for a controller, "circuit" for a
        /// circuit and null otherwise, e.g. for a sensor.
        /// </summary>
        private static EmbryxMessage CreateAddChildMessage(EmbryxId embryxId, IGatewayIdProvider gatewayIdProvider)
        {
            var embryxPayload = new EmbryxPayload(new
            {
                type = embryxId.IsController() ? "device" : embryxId.IsCircuit() ? "circuit" : null,
                ID = embryxId.ExternalId
            });

            return new EmbryxMessage(gatewayIdProvider.GetGatewayId(embryxId.ToControllerId().ExternalId),
                "devices", embryxId.ParentExternalId, "config",
                "addChild", JsonConvert.SerializeObject(embryxPayload));
        }
    }
}
