/*
 * Keeps cached panel, circuit and dashboard views up to date with live device events. The
 * constructor subscribes this instance to the device communication hub and to the setting, alarm
 * and reading hubs. Each handler looks up the affected circuit in cached query results and passes
 * it to a helper that applies the change. Dispose removes the instance from all four hubs.
 */
using System;
using System.Linq;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;
using Galvinia.TraceNetCloud.Query.Services;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers
{
    /// <summary>
    /// Registering with the three generic hubs makes this type an observer for reading, setting and
    /// alarm messages, besides a device communication observer.
    /// </summary>
    public class SettingChangedMessageObserver : ISettingChangedMessageObserver, IDeviceCommunicationStatusObserver
    {
        private readonly IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, System.Collections.Generic.Dictionary<Guid, PanelDetailView>> _getAllPanelDetailsQueryHandler;
        private readonly IPersistentCachingQueryHandlerInvoker<GetCircuitPanelMappingQuery, System.Collections.Generic.Dictionary<Guid, Guid>> _getCircuitPanelMappingQueryHandler;
        private readonly IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, System.Collections.Generic.IEnumerable<CircuitStatusView>> _getCircuitStatusQueryHandler;
        private readonly EventHub _eventHub;
        private readonly SettingEventHub _settingEventHub;
        private readonly AlarmEventHub _alarmEventHub;
        private readonly ReadingEventHub _readingEventHub;
        private readonly ISiteSettingsProvider _siteSettingsProvider;

        public SettingChangedMessageObserver(
            IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, System.Collections.Generic.Dictionary<Guid, PanelDetailView>> getAllPanelDetailsQueryHandler,
            IPersistentCachingQueryHandlerInvoker<GetCircuitPanelMappingQuery, System.Collections.Generic.Dictionary<Guid, Guid>> getCircuitPanelMappingQueryHandler,
            IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, System.Collections.Generic.IEnumerable<CircuitStatusView>> getCircuitStatusQueryHandler,
            EventHub eventHub,
            SettingEventHub settingEventHub,
            AlarmEventHub alarmEventHub,
            ReadingEventHub readingEventHub,
            ISiteSettingsProvider siteSettingsProvider)
        {
            // The caches are assigned first because registering with a hub can replay its latest
            // message and call Update at once, and Update reads these caches.
            _getAllPanelDetailsQueryHandler = getAllPanelDetailsQueryHandler;
            _getCircuitPanelMappingQueryHandler = getCircuitPanelMappingQueryHandler;
            _getCircuitStatusQueryHandler = getCircuitStatusQueryHandler;
            _eventHub = eventHub;
            // It is set before the setting hub registration, since a replayed timezone setting
            // message calls ForceRefresh.
            _siteSettingsProvider = siteSettingsProvider;
            _eventHub.RegisterDeviceCommObserver(this);
            _settingEventHub = settingEventHub;
            _settingEventHub.RegisterObserver(this);
            _alarmEventHub = alarmEventHub;
            _alarmEventHub.RegisterObserver(this);
            _readingEventHub = readingEventHub;
            _readingEventHub.RegisterObserver(this);
        }

        public void Update(NewReadingMessage eventMessage)
        {
            // Only readings from the controller device index are applied; readings for any other
            // device index are dropped.
            if (eventMessage.DeviceIndex != (byte)EmbryxNetworkDevice.Controller)
            {
                return;
            }

            if (TryGetCircuitDetailView(eventMessage.DeviceId, out var circuit))
            {
                var newValue = Convert.ToDouble(eventMessage.Reading.Value);
                LiveReadingHelper.UpdateCircuitValue(circuit, newValue, eventMessage.Reading.Unit, eventMessage.ReadingType);
            }
        }

        public void Update(SettingChangeMessage message)
        {
            // A setting change is applied to the circuit detail view and to the dashboard status
            // view, each one only if found.
            if (TryGetCircuitDetailView(message.DeviceId, out var circuit))
            {
                CircuitSettingHelper.UpdateCircuitSetting(circuit, message.SettingType, message.CurrentValue, message.RequestedValue);
            }

            if (TryGetCircuitDashboardView(message.DeviceId, out var circuitStatus))
            {
                CircuitStatusHelper.UpdateCircuitSetting(circuitStatus, message.SettingType, message.CurrentValue, message.RequestedValue);
            }

            // The comparison uses the enum member's name, so SettingType must hold that exact name
            // string.
            if (message.SettingType == EmbryxNetworkDeviceSetting.NetworkDevicesTimezone.ToString())
            {
                _siteSettingsProvider.ForceRefresh();
            }
        }

        public void Update(AlarmStateUpdatedMessage message)
        {
            // State and type arrive as strings. If either fails Enum.TryParse, the whole message
            // is dropped. TryParse is case-sensitive here and also accepts numeric strings.
            if (!Enum.TryParse(message.AlarmState, out EmbryxAlarmState alarmState))
            {
                return;
            }

            if (!Enum.TryParse(message.AlarmType, out EmbryxAlarmType alarmType))
            {
                return;
            }

            // The alarm is applied only to the circuit detail view, not to the dashboard status
            // view.
            var alarm = new Alarm { ExternalId = message.ExternalId, Type = alarmType, State = alarmState, DeviceIndex = message.DeviceIndex, EventDate = message.EventDate };

            if (TryGetCircuitDetailView(message.DeviceId, out var circuit))
            {
                LiveAlarmHelper.UpdateCircuitAlarms(circuit, alarm);
            }
        }

        public void ProcessCommStatusChange(Guid deviceId, bool isAvailable)
        {
            // Availability changes update only the circuit detail view.
            if (TryGetCircuitDetailView(deviceId, out var circuit))
            {
                CommStatusHelper.UpdateCircuitCommStatus(circuit, isAvailable);
            }
        }
        
        public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success)
        {
            // Implement the interface but do nothing
        }

        /// <summary>
        /// This is a chained lookup: the mapping cache turns the circuit id into a panel id, that
        /// panel's detail is fetched, and the circuit is found in its Circuits. For example,
        /// circuit C mapped to panel P with P present and C in P.Circuits returns true with that
        /// view. If P is missing from the details, it returns false.
        /// </summary>
        private bool TryGetCircuitDetailView(Guid circuitId, out CircuitDetailView circuit)
        {
            var circuitPanelMappings = _getCircuitPanelMappingQueryHandler.Handle(new GetCircuitPanelMappingQuery(), false);
            var panelDetailByIds = _getAllPanelDetailsQueryHandler.Handle(new GetAllPanelDetailsQuery(), false);
            // The out parameter needs a value before the short-circuit chain, because a failure at
            // the first or second lookup never reaches the final TryGetValue.
            circuit = null;
            return circuitPanelMappings.TryGetValue(circuitId, out var panelId)
                   && panelDetailByIds.TryGetValue(panelId, out var panel)
                   && panel.Circuits.TryGetValue(circuitId, out circuit);
        }

        private bool TryGetCircuitDashboardView(Guid circuitId, out CircuitStatusView circuit)
        {
            // All circuit statuses are fetched on each call and grouped by CircuitId. If an id is
            // duplicated, the first entry wins. An unknown id gives an empty group, so
            // FirstOrDefault returns null and the method returns false.
            var circuits = _getCircuitStatusQueryHandler.Handle(new GetCircuitStatusesQuery(null), false);
            var circuitByIds = circuits.ToLookup(o => o.CircuitId);
            circuit = circuitByIds[circuitId].FirstOrDefault();
            return circuit != null;
        }

        public void Dispose()
        {
            // Without these calls the hubs keep a reference to this instance and go on calling it
            // after disposal.
            _eventHub.UnregisterDeviceCommObserver(this);
            _settingEventHub.UnregisterObserver(this);
            _alarmEventHub.UnregisterObserver(this);
            _readingEventHub.UnregisterObserver(this);
        }
    }
}
