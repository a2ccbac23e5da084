/*
 * Holds a cached site overview of panels and their circuits for the UI, and updates its alarm
 * counts and comm-error flags in place as events arrive. GetSiteStatus loads the overview and
 * rebuilds two lookups: circuit id to panel id, and external id to circuit id. Update(string) and
 * ProcessCommStatusChange read those lookups and edit the view under _refreshLock. GetSiteStatus
 * must run before any event can change anything, because until then the lookups are empty and
 * every event returns early. Panel, controller and registration changes do not edit the view; they
 * raise UpdateObjectGraph so subscribers reload. The constructor registers with five hubs and
 * Dispose unregisters from each.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public class AlarmManagementService : RefreshingDataServiceBase,
    IAlarmManagementService,
    IDeviceCommunicationStatusObserver,
    IEventObserver<AlarmStateUpdatedMessage>,
    IEventObserver<PanelChangedMessage>,
    IEventObserver<ControllerChangedMessage>,
    IEventObserver<DeviceRegistrationChangedMessage>, IDisposable
{
    private readonly IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> _getSiteOverviewQueryHandler;
    private readonly ITransientCachingQueryHandlerInvoker<GetSiteOverviewPanelQuery, SiteOverviewView> _getSiteOverviewPanelQueryHandler;
    private readonly IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> _getAlarmsDeviceQueryHandler;
    private readonly IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, IEnumerable<Query.QueryHandlers.Dashboard.Models.CircuitStatusView>> _getCircuitStatuses;

    private readonly EventHub _eventHub;
    private readonly AlarmEventHub _alarmEventHub;
    private readonly PanelChangedEventHub _panelChangedEventHub;
    private readonly ControllerChangedEventHub _controllerChangedEventHub;
    private readonly DeviceRegistrationChangedEventHub _deviceRegistrationChangedEventHub;

    /// <summary>
    /// Maps a circuit id to its owning panel id. GetSiteStatus replaces the whole dictionary rather
    /// than editing it.
    /// </summary>
    private ConcurrentDictionary<Guid, Guid> _circuitPanelDictionary = new();

    /// <summary>
    /// Lookups ignore case, so the external ids "ab1" and "AB1" resolve to the same circuit.
    /// </summary>
    private ConcurrentDictionary<string, Guid> _circuitExternalIdDictionary = new(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Guards the swap of both lookups and every in-place edit of _siteOverviewView, so readers
    /// never see one map from an old load and one from a new load.
    /// </summary>
    private readonly object _refreshLock = new();

    /// <summary>
    /// Stays null until GetSiteStatus first runs. The early returns on empty lookups keep the
    /// handlers from reading it before then.
    /// </summary>
    private SiteOverviewView _siteOverviewView;

    /// <summary>
    /// Raised after a circuit's alarm counts have been updated in the cached view.
    /// </summary>
    public Action AlarmUpdated { get; set; }

    /// <summary>
    /// Raised after a circuit's CommError flag has changed.
    /// </summary>
    public Action UpdateCommStatus { get; set; }

    /// <summary>
    /// Raised on every timer refresh and on panel, controller or device-registration changes, so
    /// subscribers reload the structure.
    /// </summary>
    public Action UpdateObjectGraph { get; set; }

    /// <summary>
    /// Raised only from the timer refresh, after UpdateObjectGraph.
    /// </summary>
    public Action OnRefresh { get; set; }

    /// <summary>
    /// The refresh interval passed to the base class comes from the DataRefreshIntervalSeconds
    /// setting. Registering with the hubs here means events can arrive as soon as the object is
    /// constructed.
    /// </summary>
    public AlarmManagementService(IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery
        , SiteOverviewView> getSiteOverviewQueryHandler
        , ITransientCachingQueryHandlerInvoker<GetSiteOverviewPanelQuery, SiteOverviewView> getSiteOverviewPanelQueryHandler
        , IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> getAlarmsDeviceQueryHandler
        , IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, IEnumerable<Query.QueryHandlers.Dashboard.Models.CircuitStatusView>> getCircuitStatuses
        , EventHub eventHub
        , AlarmEventHub alarmEventHub
        , PanelChangedEventHub panelChangedEventHub
        , ControllerChangedEventHub controllerChangedEventHub
        , DeviceRegistrationChangedEventHub deviceRegistrationChangedEventHub
        , IGenesisServerSettingsProvider settingsProvider
        , IWebConsoleLogger consoleLogger) : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
    {
        _getSiteOverviewQueryHandler = getSiteOverviewQueryHandler;
        _getSiteOverviewPanelQueryHandler = getSiteOverviewPanelQueryHandler;
        _getAlarmsDeviceQueryHandler = getAlarmsDeviceQueryHandler;
        _getCircuitStatuses = getCircuitStatuses;
        _eventHub = eventHub;
        _alarmEventHub = alarmEventHub;
        _panelChangedEventHub = panelChangedEventHub;
        _controllerChangedEventHub = controllerChangedEventHub;
        _deviceRegistrationChangedEventHub = deviceRegistrationChangedEventHub;
        _eventHub.RegisterDeviceCommObserver(this);
        _alarmEventHub.RegisterObserver(this);
        _panelChangedEventHub.RegisterObserver(this);
        _controllerChangedEventHub.RegisterObserver(this);
        _deviceRegistrationChangedEventHub.RegisterObserver(this);
    }

    protected override bool CanRefreshData()
    {
        return true;
    }

    /// <summary>
    /// Queries nothing itself. It only raises UpdateObjectGraph and then OnRefresh, leaving the
    /// reload to subscribers.
    /// </summary>
    protected override Task RefreshDataAsync()
    {
        UpdateObjectGraph?.Invoke();
        OnRefresh?.Invoke();
        return Task.CompletedTask;
    }

    /// <summary>
    /// True while Update(string) holds the lock. The finally block resets it, including after early
    /// returns.
    /// </summary>
    public bool IsRefreshing { get; private set; }

    public ActiveAlarmView GetActiveAlarm()
    {
        var getCircuitStatusesQuery = new GetCircuitStatusesQuery(null);

        // The result of this call is discarded; only the active-alarm view below is returned.
        _getCircuitStatuses.Handle(getCircuitStatusesQuery, forceRefresh: false);

        var query = new GetActiveAlarmsQuery();
        var activeAlarmView = _getAlarmsDeviceQueryHandler.Handle(query);

        return activeAlarmView;
    }

    public Task<SiteOverviewView> GetSiteStatus()
    {
        var query = new GetSiteOverviewQuery();

        // A null result becomes an empty view, and the null-conditional access below then yields
        // no circuits.
        _siteOverviewView = _getSiteOverviewQueryHandler.Handle(query) ?? new SiteOverviewView();

        // Both maps are filled locally and only then swapped in, so no reader under the lock sees
        // a half-filled map.
        var circuitPanelDictionary = new ConcurrentDictionary<Guid, Guid>();
        var circuitExternalIdDictionary = new ConcurrentDictionary<string, Guid>(StringComparer.InvariantCultureIgnoreCase);

        var circuits = _siteOverviewView?.Panels?.SelectMany(i => i.Circuits) ?? Array.Empty<SiteOverviewCircuitView>();

        foreach (var circuit in circuits)
        {
            // TryAdd keeps the first entry on a duplicate key. If "c1" and "C1" both appear, the
            // external-id map keeps only the first circuit.
            circuitPanelDictionary.TryAdd(circuit.CircuitId, circuit.PanelId);
            circuitExternalIdDictionary.TryAdd(circuit.ExternalId, circuit.CircuitId);
        }

        // The same lock as the event handlers, so both lookups change together.
        lock (_refreshLock)
        {
            _circuitPanelDictionary = circuitPanelDictionary;
            _circuitExternalIdDictionary = circuitExternalIdDictionary;
        }

        return Task.FromResult(_siteOverviewView);
    }

    public void Update(AlarmStateUpdatedMessage eventMessage)
    {
        Update(eventMessage.ExternalId);
    }

    /// <summary>
    /// Traces external id to circuit id, circuit id to panel id, and then to the cached panel and
    /// circuit views. It then queries just that panel afresh and copies the panel totals and
    /// per-circuit counts onto the existing cached objects instead of replacing them.
    /// </summary>
    private void Update(string externalId)
    {
        try
        {
            lock (_refreshLock)
            {
                IsRefreshing = true;

                // An external id that was not in the last loaded overview is ignored.
                if (!_circuitExternalIdDictionary.TryGetValue(externalId, out Guid circuitId))
                {
                    return;
                }

                // The indexer cannot miss here, because the circuit id came from the external-id
                // map, which was filled in the same loop and swapped together with this map.
                SiteOverviewPanelView panelView = _siteOverviewView.Panels
                    .FirstOrDefault(p => p.PanelId.Equals(_circuitPanelDictionary[circuitId]));

                if (panelView is null)
                {
                    return;
                }

                Guid panelId = panelView.PanelId;
                SiteOverviewCircuitView circuitView = panelView.Circuits
                    .FirstOrDefault(c => c.CircuitId.Equals(circuitId));

                if (circuitView is null)
                {
                    return;
                }

                // SingleOrDefault throws if the panel query returns more than one panel. With zero
                // panels it returns null and the copy is skipped.
                SiteOverviewPanelView updatedPanel = _getSiteOverviewPanelQueryHandler
                    .Handle(new(panelId)).Panels.SingleOrDefault();

                if (updatedPanel is not null)
                {
                    panelView.NumAcknowledged = updatedPanel.NumAcknowledged;
                    panelView.NumPending = updatedPanel.NumPending;
                    panelView.NumActive = updatedPanel.NumActive;

                    foreach (SiteOverviewCircuitView ckt in updatedPanel.Circuits)
                    {
                        // Circuits in the fresh panel that are not already cached are skipped.
                        // Only counts are copied, never new circuits.
                        if (panelView.Circuits.TryGetFirst(c => c.CircuitId.Equals(ckt.CircuitId), out SiteOverviewCircuitView found))
                        {
                            found.NumberOfAcknowledgedAlarms = ckt.NumberOfAcknowledgedAlarms;
                            found.NumberOfPendingAlarms = ckt.NumberOfPendingAlarms;
                            found.NumberOfActiveAlarms = ckt.NumberOfActiveAlarms;
                        }
                    }
                }

                // Raised even when the fresh panel query came back empty, as long as the circuit
                // was found. Subscribers run while the lock is still held.
                AlarmUpdated?.Invoke();
            }
        }
        finally
        {
            IsRefreshing = false;
        }
    }

    public void Update(PanelChangedMessage eventMessage)
    {
        // The message content is not used; any structural change just asks subscribers to reload.
        UpdateObjectGraph?.Invoke();
    }

    public void Update(ControllerChangedMessage eventMessage)
    {
        UpdateObjectGraph?.Invoke();
    }

    public void Update(DeviceRegistrationChangedMessage eventMessage)
    {
        UpdateObjectGraph?.Invoke();
    }

    /// <summary>
    /// deviceId is looked up as a circuit id, so only devices that appear as circuits in the last
    /// overview have any effect.
    /// </summary>
    public void ProcessCommStatusChange(Guid deviceId, bool isAvailable)
    {
        lock (_refreshLock)
        {
            if (!_circuitPanelDictionary.TryGetValue(deviceId, out Guid panelId))
            {
                return;
            }

            SiteOverviewPanelView? panelView = _siteOverviewView.Panels
                .FirstOrDefault(p => p.PanelId.Equals(panelId));

            SiteOverviewCircuitView? circuitView = panelView?.Circuits
                .FirstOrDefault(c => c.CircuitId.Equals(deviceId));

            if (circuitView is null)
            {
                return;
            }

            // An unavailable device sets CommError to true; an available one clears it.
            circuitView.CommError = !isAvailable;

            UpdateCommStatus?.Invoke();
        }
    }

    /// <summary>
    /// Card update completions have no effect on this service.
    /// </summary>
    public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success)
    {
    }

    /// <summary>
    /// Because this class lists IDisposable itself, disposing through that interface reaches this
    /// method.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();

        // Unregisters from the same five hubs the constructor joined, so they stop calling into
        // the disposed instance.
        _eventHub.UnregisterDeviceCommObserver(this);
        _alarmEventHub.UnregisterObserver(this);
        _panelChangedEventHub.UnregisterObserver(this);
        _controllerChangedEventHub.UnregisterObserver(this);
        _deviceRegistrationChangedEventHub.UnregisterObserver(this);
    }
}
