/*
 * Holds the latest circuit readings for one selected device and signals the UI through the
 * ReadingUpdated callback. The base class timer calls RefreshDataAsync, which re-queries the
 * device id last passed to GetLatestCircuitReadings. The reading event hub calls Update for each
 * new reading message. Until a non-empty id is requested, refreshes yield an empty list and hub
 * messages are ignored.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public class ReadingsService : RefreshingDataServiceBase, IReadingsService, IDataService, IEventObserver<NewReadingMessage>, IDisposable
{
    private readonly IQueryHandlerInvoker<GetLatestCircuitReadingsByDeviceIdQuery, List<CircuitReadingObject>> _getLatestCircuitReadingsQueryHandler;
    private readonly ReadingEventHub _readingEventHub;
    private readonly IGenesisServerSettingsProvider _settingsProvider;

    private Guid _deviceId;
    private List<CircuitReadingObject> _deviceReadings;

    public Action<string> ReadingUpdated { get; set; }

    /// <summary>
    /// The base constructor starts the refresh timer with the configured interval before this body
    /// runs; an interval of zero or less creates no timer, so only hub messages raise updates.
    /// </summary>
    public ReadingsService(IQueryHandlerInvoker<GetLatestCircuitReadingsByDeviceIdQuery, List<CircuitReadingObject>> getLatestCircuitReadingsQueryHandler, ReadingEventHub readingEventHub,
        IGenesisServerSettingsProvider settingsProvider, IWebConsoleLogger consoleLogger) : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
    {
        _getLatestCircuitReadingsQueryHandler = getLatestCircuitReadingsQueryHandler;
        _readingEventHub = readingEventHub;
        _readingEventHub.RegisterObserver(this);
        _settingsProvider = settingsProvider;
    }

    protected override bool CanRefreshData()
    {
        return true;
    }

    protected override async Task RefreshDataAsync()
    {
        await GetLatestCircuitReadings(_deviceId);

        ReadingUpdated?.Invoke("Readings Refresh");
    }

    public Task<List<CircuitReadingObject>> GetLatestCircuitReadings(Guid deviceId)
    {
        // Storing both the list and the id means later timer refreshes and Update calls follow
        // whichever device was requested last.
        _deviceReadings = deviceId == Guid.Empty 
            ? new List<CircuitReadingObject>() 
            : _getLatestCircuitReadingsQueryHandler.Handle(new GetLatestCircuitReadingsByDeviceIdQuery {DeviceId = deviceId});
        _deviceId = deviceId;
        return Task.FromResult(_deviceReadings);
    }

    public void Update(NewReadingMessage eventMessage)
    {
        if (eventMessage == null)
        {
            return;
        }

        // The callback is raised only for messages about the current device, and it receives the
        // message's ReadingType.
        if (_deviceId != Guid.Empty && _deviceId == eventMessage.DeviceId)
        {
            ReadingUpdated?.Invoke(eventMessage.ReadingType);
        }
    }

    /// <summary>
    /// Because the class lists IDisposable itself, disposing through that interface reaches this
    /// method, which stops the timer and then unregisters from the hub.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();

        _readingEventHub.UnregisterObserver(this);
    }
}
