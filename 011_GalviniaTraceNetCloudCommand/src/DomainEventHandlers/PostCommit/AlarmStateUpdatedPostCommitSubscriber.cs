/*
 * Forwards alarm state updates, acknowledgement requests and clear requests to a receiver service
 * over REST after the domain transaction commits. Handle takes the ExternalId from the event and
 * looks up the active device row with that ExternalId. It stops quietly if either the id or the
 * device is missing. For all three events it then builds one payload shape and posts it to
 * v1/event/newalarmstate. Only alarmState and eventDate differ in where they come from: for the
 * two request events, alarmState is fixed to Acknowledging or Clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit
{
    public class AlarmStateUpdatedPostCommitSubscriber : IPostCommitDomainEventSubscriber
    {
        private readonly IConnectionStringProvider _connectionStringProvider;
        private readonly IApplicationSettingsProvider _applicationSettingsProvider;
        private readonly ILogHelper _logHelper;
        /// <summary>
        /// Read once in the constructor through GetAppSettings and passed to every REST send.
        /// </summary>
        private readonly IAppSettings _genesisServerAppSettings;
        /// <summary>
        /// State updates, ack requests and clear requests are listed, so all three reach Handle.
        /// </summary>
        private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> {
            typeof(AlarmStateUpdatedEvent),
            typeof(AlarmAckRequestedEvent),
            typeof(ClearAlarmRequestedEvent)
        };

        /// <summary>
        /// Only rows whose EndDate is null match, so an ended device record that shares the
        /// ExternalId is ignored.
        /// </summary>
        private const string Sql = "SELECT DeviceId FROM dbo.Device WHERE ExternalId = @externalId AND EndDate IS NULL";
        public AlarmStateUpdatedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider,
            IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper,
            IConnectionStringProvider connectionStringProvider)
        {
            _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
            _applicationSettingsProvider = applicationSettingsProvider;
            _logHelper = logHelper;
            _connectionStringProvider = connectionStringProvider;
        }

        public void Handle(IDomainEvent domainEvent)
        {
            _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
            // Any event outside the three supported types maps to an empty string, which the check
            // below turns into an early return.
            var externalId = domainEvent switch
            {
                AlarmStateUpdatedEvent e => e.ExternalId,
                AlarmAckRequestedEvent e => e.ExternalId,
                ClearAlarmRequestedEvent e => e.ExternalId,
                _ => ""
            };            

            if (string.IsNullOrEmpty(externalId))
            {
                return;
            }

            Guid deviceId;
            using (var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
            {
                // QuerySingleOrDefault yields Guid.Empty when no row matches and throws if more
                // than one active row shares the ExternalId. The connection is disposed before any
                // REST work starts.
                deviceId = connection.QuerySingleOrDefault<Guid>(Sql, new { externalId });
            }

            if (deviceId == Guid.Empty)
            {
                return;
            }

            // All three shapes use the same property names, so the receiver gets one schema. The
            // discard arm is never reached, because unmatched events already returned at the
            // empty-id check.
            object restData = domainEvent switch
            {
                AlarmStateUpdatedEvent e => new
                {
                    externalId = e.ExternalId,
                    deviceId,
                    deviceIndex = e.DeviceIndex,
                    alarmType = e.AlarmType.ToString(),
                    alarmState = e.AlarmState.ToString(),
                    eventDate = e.EventDate,
                },
                AlarmAckRequestedEvent e => new
                {
                    externalId = e.ExternalId,
                    deviceId,
                    deviceIndex = e.DeviceIndex,
                    alarmType = e.Type.ToString(),
                    alarmState = EmbryxAlarmState.Acknowledging.ToString(),
                    eventDate = e.AckDateTime
                },
                ClearAlarmRequestedEvent e => new
                {
                    externalId = e.ExternalId,
                    deviceId,
                    deviceIndex = e.DeviceIndex,
                    alarmType = e.Type.ToString(),
                    alarmState = EmbryxAlarmState.Clearing.ToString(),
                    eventDate = e.AckDateTime
                },
                _ => new { }
            };

            // Handle does not wait on the task returned here, so it returns before the send has
            // finished.
            RestHelper.SendRestMessageAsync(_genesisServerAppSettings,
                _applicationSettingsProvider.ReceiverServiceSettings,
                _logHelper,
                "v1/event/newalarmstate",
                    restData);
        }
        /// <summary>
        /// ToList gives each caller a new list, so the shared static list cannot be changed through
        /// this property.
        /// </summary>
        public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }
    }
}
