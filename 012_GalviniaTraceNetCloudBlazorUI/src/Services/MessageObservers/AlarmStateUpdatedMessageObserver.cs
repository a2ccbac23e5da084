/*
 * Keeps two persistent caches in step with alarm state changes sent through the alarm event hub.
 * The observer registers with the hub in its constructor and unregisters in Dispose. Each
 * message's alarm type and state strings are parsed into enums first, and a message whose strings
 * fail to parse changes nothing. Two tasks then run in parallel. One patches the cached
 * active-alarm views in place, or asks that cache again when the device or type is absent. The
 * other finds the panel whose circuits hold the device and adds or updates that alarm by device
 * index. An exception from either task is logged.
 */
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers
{
    public class AlarmStateUpdatedMessageObserver : IAlarmStateUpdatedMessageObserver
    {
        private readonly AlarmEventHub _alarmEventHub;
        private readonly IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> _activeAlarmsCache;
        private readonly IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>> _getAllPanelDetailsQueryHandler;

        public AlarmStateUpdatedMessageObserver(
            AlarmEventHub alarmEventHub,
            IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> activeAlarmsCache,
            IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>> getAllPanelDetailsQueryHandler)
        {
            _alarmEventHub = alarmEventHub;
            _activeAlarmsCache = activeAlarmsCache;
            _getAllPanelDetailsQueryHandler = getAllPanelDetailsQueryHandler;

            // Registering here means the hub can call Update as soon as the instance exists; only
            // Dispose removes it.
            _alarmEventHub.RegisterObserver(this);
        }

        public async void Update(AlarmStateUpdatedMessage eventMessage)
        {
            // Enum.TryParse also accepts numeric text, so a digit string naming no member still
            // parses; such a state then reaches the default branch of UpdateAlarm and throws
            // inside the try.
            if (!Enum.TryParse<EmbryxAlarmType>(eventMessage.AlarmType, out var alarmType) ||
                !Enum.TryParse<EmbryxAlarmState>(eventMessage.AlarmState, out var alarmState))
                return;

            try
            {
            await Task.WhenAll(
                Task.Run(() =>
                {
                    // The plain read passes false; the else branch passes true and discards the
                    // result.
                    var cachedActiveAlarms = _activeAlarmsCache.Handle(new GetActiveAlarmsQuery(), false);
                    // Active alarms are nested by device id, then parsed alarm type, giving a list
                    // of views; only when both levels exist are those views changed in place.
                    if (cachedActiveAlarms.ActiveAlarms.TryGetValue(eventMessage.DeviceId, out var deviceAlarms) &&
                        deviceAlarms.TryGetValue(alarmType, out var alarmViews))
                    {
                        UpdateAlarm(eventMessage, alarmViews, alarmState);
                    }
                    else
                    {
                        // The message itself is not inserted here; the missing device or type is
                        // expected to come from this second Handle call.
                        _activeAlarmsCache.Handle(new GetActiveAlarmsQuery(), true);
                    }
                }),
                Task.Run(() =>
                {
                    // The panel-details side is patched directly from the message rather than
                    // reloaded.
                    var cachedPanelDetails = _getAllPanelDetailsQueryHandler.Handle(new GetAllPanelDetailsQuery(), false);
                    // DeviceId is the circuit's id; the panel is the one whose circuits hold it.
                    var panelView = cachedPanelDetails.Values.FirstOrDefault(panel => panel.Circuits.ContainsKey(eventMessage.DeviceId));
                    if (panelView == null)
                        return;

                    // The panel was picked because its circuits contain the device, so this lookup
                    // serves mainly to bind circuitView.
                    if (!panelView.Circuits.TryGetValue(eventMessage.DeviceId, out var circuitView))
                        return;

                    // Circuit alarms are keyed by the raw AlarmType string, while the
                    // active-alarms cache uses the parsed enum.
                    if (circuitView.Alarms.TryGetValue(eventMessage.AlarmType, out var alarms))
                    {
                        // Keyed by DeviceIndex, AddOrUpdate creates a full Alarm when the index is
                        // absent; otherwise it changes only State and keeps the existing object
                        // and its other fields.
                        alarms.AddOrUpdate(eventMessage.DeviceIndex, 
                            _ => new Alarm() { DeviceId = eventMessage.DeviceId, DeviceIndex = eventMessage.DeviceIndex, State = alarmState, Type = alarmType },
                            (_, alarmView) =>
                            {
                                alarmView.State = alarmState;
                                return alarmView;
                            });
                    }
                    else
                    {
                        // No dictionary exists for this alarm type yet, so one is created holding
                        // only this device index.
                        circuitView.Alarms[eventMessage.AlarmType] = new ConcurrentDictionary<byte, Alarm>
                        {
                            [eventMessage.DeviceIndex] = new ()
                            {
                                DeviceId = eventMessage.DeviceId,
                                DeviceIndex = eventMessage.DeviceIndex,
                                State = alarmState,
                                Type = alarmType
                            }
                        };
                    }
                }));
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so Update never throws back to the
                // hub.
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
        }
        /// <summary>
        /// Sets every view in the list to the new state and stamps EventDate into the date field
        /// for that state; e.g. Acknowledged writes AcknowledgedState and leaves the other dates
        /// unchanged.
        /// </summary>
        private static void UpdateAlarm(AlarmStateUpdatedMessage eventMessage, List<ActiveAlarmViewItem> activeAlarmViews, EmbryxAlarmState alarmState)
        {
            foreach (var activeAlarmView in activeAlarmViews)
            {
                activeAlarmView.AlarmState = alarmState;

                switch (alarmState)
                {
                    case EmbryxAlarmState.Normal:
                        activeAlarmView.NormalState = eventMessage.EventDate;
                        break;
                    case EmbryxAlarmState.Acknowledged:
                        activeAlarmView.AcknowledgedState = eventMessage.EventDate;
                        break;
                    case EmbryxAlarmState.Acknowledging:
                        activeAlarmView.AcknowledgingState = eventMessage.EventDate;
                        break;
                    case EmbryxAlarmState.Unacknowledging:
                        activeAlarmView.AcknowledgingState = eventMessage.EventDate;
                        break;
                    case EmbryxAlarmState.Active:
                        activeAlarmView.ActiveState = eventMessage.EventDate;
                        break;
                    default:
                        // Any state not listed throws; Update catches and logs the exception.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void Dispose()
        {
            // After unregistering, the hub no longer calls Update on this instance.
            _alarmEventHub.UnregisterObserver(this);
        }
    }
}
