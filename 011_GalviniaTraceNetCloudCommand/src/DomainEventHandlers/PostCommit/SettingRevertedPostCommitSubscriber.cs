/*
 * Sends setting-reverted domain events to the 'v1/event/appmessage' REST path. Handle casts the
 * event to ICreateSettingTimeoutAppMessage and builds the message with ToSettingTimeoutAppMessage.
 * It then sends the message through RestHelper.SendRestMessageAsync with the server app settings
 * and receiver service settings. Four reverted event types are declared supported: sensor,
 * circuit, controller and network device.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using RestSharp;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Events.Sensors;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit
{
    public class SettingRevertedPostCommitSubscriber : IPostCommitDomainEventSubscriber
    {
        private readonly IAppSettings _genesisServerAppSettings;
        private readonly IApplicationSettingsProvider _applicationSettingsProvider;
        private readonly ILogHelper _logHelper;

        public SettingRevertedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
        {
            // Fetched once at construction and reused for every event; the receiver service
            // settings are instead read from the provider on each call.
            _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
            _applicationSettingsProvider = applicationSettingsProvider;
            _logHelper = logHelper;
        }

        public void Handle(IDomainEvent domainEvent)
        {
            _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
            var client = new RestClient(_genesisServerAppSettings.RestUrl);
            _logHelper.LogTrace($"Created client: {client}");
            // A direct cast is used, so an event without the interface throws InvalidCastException
            // here. The setting-change subscriber raises a descriptive TraceNetCloudException in
            // that case instead.
            var message = ((ICreateSettingTimeoutAppMessage)domainEvent).ToSettingTimeoutAppMessage();
            RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/appmessage", message);
        }

        /// <summary>
        /// Returns the shared static list itself, not a copy as SettingPostCommitSubscriber does.
        /// </summary>
        public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes;
        private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
        {
            typeof(SensorSettingRevertedEvent),
            typeof(CircuitSettingRevertedEvent),
            typeof(ControllerSettingRevertedEvent),
            typeof(NetworkDeviceSettingRevertedEvent)
        };
    }
}
