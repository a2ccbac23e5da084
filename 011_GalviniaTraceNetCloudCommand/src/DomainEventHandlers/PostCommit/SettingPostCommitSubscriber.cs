/*
 * Forwards setting-change domain events to a REST endpoint as a post-commit subscriber. Handle
 * requires the event to implement ICreateSettingChangeMessage and converts it with
 * ToSettingChangeMessage. It then passes the message to RestHelper.SendRestMessageAsync for the
 * 'v1/event/newsettingchange' path. Twelve event types are declared supported: a changed and a
 * change-requested event for each of six setting kinds.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Domain.Entities;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit
{
    public class SettingPostCommitSubscriber : IPostCommitDomainEventSubscriber
    {
        private readonly IAppSettings _genesisServerAppSettings;
        private readonly IApplicationSettingsProvider _applicationSettingsProvider;
        private readonly ILogHelper _logHelper;

        public SettingPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
        {
            // Fetched once at construction and reused for every event this instance handles.
            _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
            _applicationSettingsProvider = applicationSettingsProvider;
            _logHelper = logHelper;
        }

        public void Handle(IDomainEvent domainEvent)
        {
            _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
            var settingsChangeMessage = domainEvent as ICreateSettingChangeMessage;
            // An event that lacks the interface, for example one routed here by a wrong
            // subscription, fails here with a descriptive TraceNetCloudException. Without this
            // check it would fail with a null reference on the next call.
            if (!(domainEvent is ICreateSettingChangeMessage))
            {
                throw new TraceNetCloudException($"Missing interface or invalid subscription: {domainEvent.GetType().Name} does not implement ICreateSettingChangeMessage");
            }

            var message = settingsChangeMessage.ToSettingChangeMessage();

            // Unlike the app settings, the receiver service settings are read from the provider on
            // every call.
            RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/newsettingchange", message);
        }

        /// <summary>
        /// The event types supported
        /// </summary>
        public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();
        /// <summary>
        /// Shared by all instances. SupportedEventTypes hands out a fresh copy via ToList, so
        /// callers cannot alter this list.
        /// </summary>
        private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
        {
            typeof(SensorSettingChangedEvent),
            typeof(SensorSettingChangeRequestedEvent),
            typeof(CircuitSettingChangedEvent),
            typeof(CircuitSettingChangeRequestedEvent),
            typeof(ControllerSettingChangedEvent),
            typeof(ControllerSettingChangeRequestedEvent),
            typeof(PanelSettingChangedEvent),
            typeof(PanelSettingChangeRequestedEvent),
            typeof(NetworkDeviceSettingChangedEvent),
            typeof(NetworkDeviceSettingChangeRequestedEvent),
            typeof(IndexedSettingChangeRequestedEvent),
            typeof(IndexedSettingChangedEvent)
        };
    }
}
