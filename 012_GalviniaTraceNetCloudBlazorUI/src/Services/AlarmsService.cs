/*
 * Serves the latest alarms for one selected device and tells a single subscriber when they change.
 * GetLatestCircuitAlarms loads a device's alarms and remembers it as the current device. The base
 * class timer then reloads that device and calls AlarmUpdated with null. Alarm-state events for
 * the same device instead call AlarmUpdated with one Alarm built from the message, and that Alarm
 * is not merged into _deviceAlarms. The constructor registers with the alarm hub and Dispose
 * unregisters.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public class AlarmsService : RefreshingDataServiceBase, IAlarmsService, IEventObserver<AlarmStateUpdatedMessage>, IDisposable
{
    private readonly IQueryHandlerInvoker<GetLatestCircuitAlarmsByDeviceIdQuery, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>> _getLatestCircuitAlarmsQueryHandler;

    private readonly AlarmEventHub _alarmEventHub;
    /// <summary>
    /// Guid.Empty until GetLatestCircuitAlarms is called, so timer refreshes before then return an
    /// empty dictionary.
    /// </summary>
    private Guid _deviceId;
    private ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> _deviceAlarms;
    private readonly IGenesisServerSettingsProvider _settingsProvider;
    public Func<Alarm, Task> AlarmUpdated { get; set; }

    public AlarmsService(IQueryHandlerInvoker<GetLatestCircuitAlarmsByDeviceIdQuery,
        ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>> getLatestCircuitAlarmsQueryHandler,
        AlarmEventHub alarmEventHub,
        IGenesisServerSettingsProvider settingsProvider,
       IWebConsoleLogger consoleLogger) : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
    {
        _getLatestCircuitAlarmsQueryHandler = getLatestCircuitAlarmsQueryHandler;
        _alarmEventHub = alarmEventHub;
        _settingsProvider = settingsProvider;
        _alarmEventHub.RegisterObserver(this);
    }

    protected override bool CanRefreshData()
    {
        return true;
    }

    protected override async Task RefreshDataAsync()
    {
        await GetLatestCircuitAlarms(_deviceId);

        // Null tells the subscriber that the whole set was reloaded rather than one alarm changed.
        // The returned Task is not awaited.
        AlarmUpdated?.Invoke(null!);
    }

    public Task<ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>> GetLatestCircuitAlarms(Guid deviceId)
    {
        // Guid.Empty gives an empty dictionary without querying. Any other id replaces the stored
        // alarms with the query result.
        _deviceAlarms = Guid.Empty == deviceId
            ? new()
            : _getLatestCircuitAlarmsQueryHandler.Handle(new GetLatestCircuitAlarmsByDeviceIdQuery(deviceId));

        _deviceId = deviceId;

        return Task.FromResult(_deviceAlarms);
    }

    public void Update(AlarmStateUpdatedMessage eventMessage)
    {
        // Events for any device other than the current one are dropped.
        if (_deviceId == eventMessage.DeviceId)
        {
            // Type and state names are parsed ignoring case. If either fails to parse, the whole
            // event is dropped.
            if (!Enum.TryParse(eventMessage.AlarmType, ignoreCase: true, out EmbryxAlarmType alarmType))
            {
                return;
            }

            if (!Enum.TryParse(eventMessage.AlarmState, ignoreCase: true, out EmbryxAlarmState alarmState))
            {
                return;
            }

            var alarm = new Alarm
            {
                DeviceId = eventMessage.DeviceId,
                State = alarmState,
                Type = alarmType,
                DeviceIndex = eventMessage.DeviceIndex,
                EventDate = eventMessage.EventDate
            };

            // The Task returned by the subscriber is not awaited, so its exceptions do not surface
            // here.
            AlarmUpdated?.Invoke(alarm);
        }
    }

    /// <summary>
    /// Because this class lists IDisposable itself, disposing through that interface reaches this
    /// method.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();

        _alarmEventHub.UnregisterObserver(this);
    }
}
