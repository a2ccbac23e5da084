/*
 * Holds the history chart series for a selected circuit and for a list of compared circuits.
 * SetTemperatureCircuitReadings and SetCurrentCircuitReadings rebuild Circuits and the matching
 * series list for a time range. Each base-timer refresh queries the selected circuit again and
 * appends its latest temperature, current and ground current values through the same Update path
 * that live reading events use. Circuit is assigned by the consumer and decides which series
 * receive live points. CircuitUpdated is raised after each load, each refresh and each setting
 * change, but not after an individual live reading.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using SystemJsonSerializer = System.Text.Json.JsonSerializer;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.StateServices;

public class CircuitHistoryStateService : RefreshingDataServiceBase, ICircuitHistoryService,
    IEventObserver<NewReadingMessage>,
    IEventObserver<SettingChangeMessage>, IDisposable
{
    private readonly IQueryHandler<GetCircuitReadingsQuery, CircuitReadingsView> _getCircuitReadingsQueryHandler;
    private readonly IQueryHandler<GetCircuitDetailQuery, CircuitDetailView> _getCircuitDetailQueryHandler;
    private readonly IGenesisServerSettingsProvider _settingsProvider;
    private readonly SettingEventHub _settingEventHub;
    private readonly ReadingEventHub _readingEventHub;
    private readonly ILogHelper _logHelper;

    public List<CircuitReadingsView> SetPointTimeValues { get; set; } = new List<CircuitReadingsView>();
    /// <summary>
    /// Starts as the shared empty view rather than null, so the ExternalId comparisons in Update
    /// are safe before a consumer assigns a circuit.
    /// </summary>
    public CircuitDetailView Circuit { get; set; } = CircuitDetailView.Empty;
    public List<CircuitDetailView> Circuits { get; set; } = new List<CircuitDetailView>();
    public Action CircuitUpdated { get; set; } = () => { };
    /// <summary>
    /// Ordered per circuit: its temperature series, and for the first circuit only, one extra
    /// series per RTD. For example, circuits A and B with RTDs [1, 2] give A, A rtd 1, A rtd 2, B.
    /// </summary>
    public List<CircuitReadingsView> TempCircuitDetailView { get; set; } = new List<CircuitReadingsView>();
    /// <summary>
    /// Holds pairs per circuit, current first and then ground current. Current therefore sits at
    /// even indexes and ground current at odd ones, and Update relies on this order.
    /// </summary>
    public List<CircuitReadingsView> CurrentCircuitDetailView { get; set; } = new List<CircuitReadingsView>();

    /// <summary>
    /// Only the setting and reading hubs are joined; alarm and comm status events are not observed
    /// here.
    /// </summary>
    public CircuitHistoryStateService(
        IQueryHandler<GetCircuitReadingsQuery, CircuitReadingsView> getCircuitReadingsQueryHandler,
        IQueryHandler<GetCircuitDetailQuery, CircuitDetailView> getCircuitDetailQueryHandler,
        SettingEventHub settingEventHub,
        ReadingEventHub readingEventHub,
        ILogHelper logHelper,
        IGenesisServerSettingsProvider settingsProvider,
        IWebConsoleLogger consoleLogger)
        : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
    {
        _getCircuitReadingsQueryHandler = getCircuitReadingsQueryHandler;
        _getCircuitDetailQueryHandler = getCircuitDetailQueryHandler;
        _settingEventHub = settingEventHub;
        _readingEventHub = readingEventHub;
        _logHelper = logHelper;
        _settingsProvider = settingsProvider;

        _settingEventHub.RegisterObserver(this);
        _readingEventHub.RegisterObserver(this);
    }

    protected override bool CanRefreshData() => true;

    /// <summary>
    /// Synthesises three readings at device index 0 from a fresh detail query and feeds them to
    /// Update. One tick can therefore append up to one point to each of the selected circuit's
    /// three series. A point is skipped when its value does not parse as a double or when the
    /// series has not been loaded.
    /// </summary>
    protected override Task RefreshDataAsync()
    {
        var cdv = GetCircuitView(Circuit.CircuitId);

        Update(new NewReadingMessage
        {
            ExternalId = cdv.ExternalId,
            DeviceId = cdv.CircuitId,
            DeviceIndex = 0,
            ReadingType = EmbryxReadingType.Temperature.ToString(),
            Reading = cdv.Temperature,
            OccurredAt = DateTime.UtcNow
        });

        Update(new NewReadingMessage
        {
            ExternalId = cdv.ExternalId,
            DeviceId = cdv.CircuitId,
            DeviceIndex = 0,
            ReadingType = EmbryxReadingType.Current.ToString(),
            Reading = cdv.Current,
            OccurredAt = DateTime.UtcNow
        });

        Update(new NewReadingMessage
        {
            ExternalId = cdv.ExternalId,
            DeviceId = cdv.CircuitId,
            DeviceIndex = 0,
            ReadingType = EmbryxReadingType.GroundCurrent.ToString(),
            Reading = cdv.GroundCurrent,
            OccurredAt = DateTime.UtcNow
        });

        // Raised once after all three appends, because Update itself never notifies.
        CircuitUpdated();

        return Task.CompletedTask;
    }

    public async Task SetTemperatureCircuitReadings(List<Guid> circuitIds, DateTimeOffset startTime,
        DateTimeOffset endTime, List<int> RTDs)
    {
        // Both lists are cleared before any query runs, so consumers reading them during the load
        // see them empty rather than half-replaced.
        TempCircuitDetailView.Clear();
        Circuits.Clear();

        // Views are added in the order of circuitIds. A circuit whose lookup fails still takes its
        // slot as an empty view. An empty id list leaves both lists empty but still raises
        // CircuitUpdated.
        foreach (var circuitId in circuitIds) Circuits.Add(GetCircuitView(circuitId));

        if (Circuit == null) return;


        List<Task<CircuitReadingsView>> tasks = new List<Task<CircuitReadingsView>>();

        foreach (var circuit in Circuits)
        {
            var temparr = new List<Task<CircuitReadingsView>>
            {
                GetCircuitReadingsAsync(circuit.CircuitId, startTime, endTime,
                    EmbryxCircuitReading.Temperature)
            };
            tasks.AddRange(temparr);

            // Compares by reference with the first list entry, so only that circuit gets the
            // per-RTD series. Each series is queried with its rtd value instead of the default 0.
            if (circuit == Circuits[0])
            {
                tasks.AddRange(RTDs.Select(rtd => GetCircuitReadingsAsync(circuit.CircuitId, startTime, endTime,
                    EmbryxCircuitReading.Temperature, rtd)));
            }
        }

        // The tasks are already complete, because GetCircuitReadingsAsync runs its query
        // synchronously. Awaiting them in list order keeps the results in the order they were
        // built, which the index layout depends on.
        await Task.WhenAll(tasks);
        
        foreach (var task in tasks)
        {
            TempCircuitDetailView.Add(await task);
        }

        CircuitUpdated();
    }


    public async Task SetCurrentCircuitReadings(List<Guid> circuitIds, DateTimeOffset startTime,
        DateTimeOffset endTime)
    {
        CurrentCircuitDetailView.Clear();
        Circuits.Clear();

        foreach (var circuitId in circuitIds) Circuits.Add(GetCircuitView(circuitId));

        if (Circuit == null) return;

        List<Task<CircuitReadingsView>> tasks = new List<Task<CircuitReadingsView>>();

        foreach (var circuit in Circuits)
        {
            // Current is added before ground current for each circuit, which produces the even/odd
            // pairing that Update relies on.
            var temparr = new List<Task<CircuitReadingsView>>
            {
                GetCircuitReadingsAsync(circuit.CircuitId, startTime, endTime, EmbryxCircuitReading.Current)
                ,GetCircuitReadingsAsync(circuit.CircuitId, startTime, endTime, EmbryxCircuitReading.GroundCurrent)
            };
            tasks.AddRange(temparr);
        }

        await Task.WhenAll(tasks);

        foreach (var task in tasks)
        {
            CurrentCircuitDetailView.Add(await task);
        }

        CircuitUpdated();
    }

    /// <summary>
    /// Never returns null: a query that throws is logged, and that case and a null result both give
    /// a new empty view.
    /// </summary>
    private CircuitDetailView GetCircuitView(Guid circuitId)
    {
        CircuitDetailView? view = null;
        try
        {
            view = _getCircuitDetailQueryHandler.Handle(new GetCircuitDetailQuery(circuitId));
        }
        catch (Exception ex)
        {
            _logHelper.LogException(ex.Message, ex);
        }

        return view ?? new CircuitDetailView();
    }

    /// <summary>
    /// Runs the query synchronously and wraps its result. The point count is capped at
    /// MaxDataPoints and the value range comes from the configured graph boundaries for the reading
    /// type. Any other type gets default GraphBoundaries. An rtd of 0 requests the circuit's main
    /// series.
    /// </summary>
    private Task<CircuitReadingsView> GetCircuitReadingsAsync(
        Guid circuitId,
        DateTimeOffset startTime,
        DateTimeOffset endTime,
        EmbryxCircuitReading readingType,
        int rtd = 0)
    {
        // Settings are read on every call instead of being cached in a field.
        var blazorUiSettings = _settingsProvider.GetConfigSettings().BlazorUISettings;

        ushort maxDataPoints = blazorUiSettings.MaxDataPoints;

        var boundaries = readingType switch
        {
            EmbryxCircuitReading.Current =>
                blazorUiSettings.DefaultGraphSettings.CurrentBoundaries,
            EmbryxCircuitReading.GroundCurrent =>
                blazorUiSettings.DefaultGraphSettings.GroundCurrentBoundaries,
            EmbryxCircuitReading.Temperature =>
                blazorUiSettings.DefaultGraphSettings.TemperatureBoundaries,
            _ => new GraphBoundaries()
        };

        var query = new GetCircuitReadingsQuery(
            circuitId,
            startTime,
            endTime,
            readingType,
            maxDataPoints,
            boundaries.LowerBound,
            boundaries.UpperBound,
            rtd
        );

        return Task.FromResult(_getCircuitReadingsQueryHandler.Handle(query));
    }

    public void Update(NewReadingMessage eventMessage)
    {
        // Accepts only readings for the selected circuit's external id at device index 0 whose
        // value parses as a double. Anything else adds no point.
        if (Circuit.ExternalId != eventMessage.ExternalId || eventMessage.DeviceIndex != 0 ||
            !double.TryParse(eventMessage.Reading.Value, out var value))
            return;

        // The point is stamped with the message's OccurredAt. An unparsable reading type string
        // becomes 0 before the series lookup.
        var timeValueViewItem = new TimeValueViewItem
        {
            DateTime = eventMessage.OccurredAt,
            Value = Convert.ToDouble(eventMessage.Reading.Value),
            DeviceIndex = (int)eventMessage.DeviceIndex,
            ReadingType = Enum.TryParse<EmbryxReadingType>(eventMessage.ReadingType, out var readingTypeEnum)
                ? (int)readingTypeEnum
                : 0
        };

        // The selected circuit's own series of this type: its device index 0 temperature series,
        // or the current / ground current entry of the pair SetCurrentCircuitReadings adds.
        var series = (timeValueViewItem.ReadingType switch
        {
            (int)EmbryxReadingType.Temperature => TempCircuitDetailView.Where(v => v.DeviceIndex == 0),
            (int)EmbryxReadingType.Current => CurrentCircuitDetailView.Where((v, i) => i % 2 == 0),
            (int)EmbryxReadingType.GroundCurrent => CurrentCircuitDetailView.Where((v, i) => i % 2 == 1),
            _ => Enumerable.Empty<CircuitReadingsView>()
        }).FirstOrDefault(v => v.CircuitId == Circuit.CircuitId);
        // Append followed by ToList assigns a new list, so a consumer holding the previous
        // TimeValues list does not see it change.
        if (series != null) series.TimeValues = series.TimeValues.Append(timeValueViewItem).ToList();
    }

    public void Update(SettingChangeMessage message)
    {
        // Guards against a consumer having assigned null to Circuit, which the other handlers do
        // not check.
        if (Circuit == null ||
            Circuit.ExternalId != message.ExternalId)
            return;

        CircuitSettingHelper.UpdateCircuitSetting(Circuit, message.SettingType, message.CurrentValue,
            message.RequestedValue);
        CircuitUpdated();
    }

    /// <summary>
    /// Disposes the base first, then leaves the two hubs joined in the constructor.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        _readingEventHub.UnregisterObserver(this);
        _settingEventHub.UnregisterObserver(this);
    }
}
