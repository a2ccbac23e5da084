/*
 * Keeps one circuit's detail view current for the UI by combining a full reload on the base
 * class's refresh timer with in-place patches from live reading, setting, alarm and comm status
 * events. SetCircuit chooses the circuit and replaces Circuit only when the newly queried view
 * compares as different. Each timer refresh calls SetCircuit again with the held id. Every event
 * handler first checks that the message belongs to the held circuit, changes Circuit in place and
 * then calls CircuitUpdated. The service registers with four hubs when it is constructed and
 * unregisters from them in Dispose.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.StateServices;

internal class CircuitDetailStateService : RefreshingDataServiceBase,ICircuitDetailService,
    IEventObserver<NewReadingMessage>,
    IEventObserver<SettingChangeMessage>,
    IEventObserver<AlarmStateUpdatedMessage>,
    IDeviceCommunicationStatusObserver, IDisposable
{
    private readonly IQueryHandler<GetCircuitDetailQuery, CircuitDetailView> _getCircuitDetailQueryHandler;
    private readonly IGenesisServerSettingsProvider _settingsProvider;
    private readonly EventHub _eventHub;
    private readonly SettingEventHub _settingEventHub;
    private readonly ReadingEventHub _readingEventHub;
    private readonly ILogHelper _logger;
    private readonly AlarmEventHub _alarmEventHub;

    public CircuitDetailView Circuit { get; set; } = new CircuitDetailView();
    /// <summary>
    /// Starts as a no-op so the handlers can call it before any consumer has assigned it; consumers
    /// replace it to re-render with the passed view.
    /// </summary>
    public Func<CircuitDetailView, Task> CircuitUpdated { get; set; } = _ => Task.CompletedTask;

    /// <summary>
    /// The refresh interval is read from configuration once, here. Registering in the constructor
    /// means events can arrive as soon as the object exists, before any SetCircuit call.
    /// </summary>
    public CircuitDetailStateService(
        IQueryHandler<GetCircuitDetailQuery, CircuitDetailView> getCircuitDetailQueryHandler,
        EventHub eventHub,
        SettingEventHub settingEventHub,
        AlarmEventHub alarmEventHub,
        ReadingEventHub readingEventHub,
        ILogHelper logger,
        IGenesisServerSettingsProvider settingsProvider,
        IWebConsoleLogger consoleLogger)
        : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
    {
        _getCircuitDetailQueryHandler = getCircuitDetailQueryHandler;
        _eventHub = eventHub;
        _settingEventHub = settingEventHub;
        _alarmEventHub = alarmEventHub;
        _readingEventHub = readingEventHub;
        _logger = logger;
        _settingsProvider = settingsProvider;

        _settingEventHub.RegisterObserver(this);
        _alarmEventHub.RegisterObserver(this);
        _readingEventHub.RegisterObserver(this);
        _eventHub.RegisterDeviceCommObserver(this);
    }

    /// <summary>
    /// Refresh is always allowed; the empty-id check in SetCircuit is what turns a refresh into a
    /// no-op before a circuit is chosen.
    /// </summary>
    protected override bool CanRefreshData() => true;

    protected override async Task RefreshDataAsync() => 
        await RefreshCircuitData();

    private async Task RefreshCircuitData()
    {
        // Reuses SetCircuit with the held id, so consumers are notified only when the reloaded
        // view differs from the held one.
        bool updated = await SetCircuit(Circuit.CircuitId);
        if (updated)
            await CircuitUpdated(Circuit);
    }

    /// <summary>
    /// Returns true only when Circuit was replaced. An empty id, an equal view or any exception
    /// gives false, and in each of those cases the held view is kept.
    /// </summary>
    public async Task<bool> SetCircuit(Guid circuitId)
    {
        if (circuitId == Guid.Empty)
            return false;

        try
        {
            var newCircuit = await GetCircuit(circuitId);

            // An equal comparison keeps the existing instance, so patches already applied to it by
            // live events stay in place.
            if (Circuit.CompareTo(newCircuit) == 0)
                return false;

            Circuit = newCircuit;
            return true;

        }
        catch (Exception ex)
        {
            _logger.LogError($"Error setting circuit {circuitId}", ex);
            return false;
        }
    }

    /// <summary>
    /// A failed query is logged and the held view is returned rather than thrown, so SetCircuit keeps
    /// the held circuit when its lookup fails; a failed lookup of another circuit gives an empty view.
    /// </summary>
    private Task<CircuitDetailView> GetCircuit(Guid circuitId)
    {
        CircuitDetailView? view = null;
        try
        {
            view = _getCircuitDetailQueryHandler.Handle(new GetCircuitDetailQuery(circuitId));
        }
        catch (Exception ex)
        {
            _logger.LogException(ex.Message, ex);
            return Task.FromResult(Circuit.CircuitId == circuitId ? Circuit : new CircuitDetailView());
        }

        // A null query result becomes an empty view, which then goes through the same comparison
        // as any other result.
        return Task.FromResult(view ?? new CircuitDetailView());
    }

    public void Update(NewReadingMessage eventMessage)
    {
        // Readings from other circuits, or from a device index other than 0 on this circuit, are
        // ignored.
        if (Circuit.ExternalId != eventMessage.ExternalId || eventMessage.DeviceIndex != 0)
            return;

        var timeValueViewItem = new Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models.TimeValueViewItem
        {
            DateTime = DateTimeOffset.UtcNow,
            Value = Convert.ToDouble(eventMessage.Reading.Value)
        };

        // The helper changes Circuit in place. The task returned by CircuitUpdated is not awaited,
        // so Update returns before the consumer's handler finishes.
        LiveReadingHelper.UpdateCircuitValue(Circuit, timeValueViewItem.Value, eventMessage.Reading.Unit,
            eventMessage.ReadingType);
        CircuitUpdated(Circuit);
    }

    public void Update(SettingChangeMessage message)
    {
        // Settings are matched on the external id alone, whatever the device index.
        if (Circuit.ExternalId != message.ExternalId)
            return;

        CircuitSettingHelper.UpdateCircuitSetting(Circuit, message.SettingType, message.CurrentValue,
            message.RequestedValue);
        CircuitUpdated(Circuit);
    }

    public void Update(AlarmStateUpdatedMessage message)
    {
        if (Circuit.ExternalId != message.ExternalId)
            return;

        // Both the state string and the type string must parse with Enum.TryParse, which is
        // case-sensitive here. If either is null or names no member, the whole message is dropped.
        if (message.AlarmState == null ||
            !Enum.TryParse<EmbryxAlarmState>(message.AlarmState, out var alarmStateEnum))
            return;

        if (message.AlarmType == null ||
            !Enum.TryParse<EmbryxAlarmType>(message.AlarmType, out var alarmTypeEnum))
            return;

        var alarm = new Alarm
        {
            ExternalId = message.ExternalId,
            Type = alarmTypeEnum,
            State = alarmStateEnum,
            DeviceIndex = message.DeviceIndex,
            EventDate = message.EventDate
        };

        LiveAlarmHelper.UpdateCircuitAlarms(Circuit, alarm);
        CircuitUpdated(Circuit);
    }

    public void ProcessCommStatusChange(Guid deviceId, bool isAvailable)
    {
        // Comm status is matched on CircuitId, not ExternalId, because the hub reports the device
        // by its Guid.
        if (Circuit.CircuitId != deviceId)
            return;

        CommStatusHelper.UpdateCircuitCommStatus(Circuit, isAvailable);
        CircuitUpdated?.Invoke(Circuit);
    }

    public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success)
    {
    }

    /// <summary>
    /// Because this class lists IDisposable itself, disposing through that interface reaches this
    /// method.
    /// </summary>
    public new void Dispose()
    {
        // The base is disposed first, then this object is removed from each hub it joined in the
        // constructor, so none of them keeps calling into it.
        base.Dispose();
        _readingEventHub.UnregisterObserver(this);
        _settingEventHub.UnregisterObserver(this);
        _alarmEventHub.UnregisterObserver(this);
        _eventHub.UnregisterDeviceCommObserver(this);
    }
}
