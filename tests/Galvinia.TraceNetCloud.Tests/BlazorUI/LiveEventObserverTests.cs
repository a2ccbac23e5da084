/*
 * Drives the web program's event hubs through the test service provider. Each test sets query
 * results, resolves an observer or service, pushes a message into a hub and then checks the state
 * that the message changed. The order of these steps matters. In the alarm and reading tests the
 * observer or service exists before the message is sent. In the timezone test the message is
 * processed first and the observer is built afterwards. HubObservers reads every hub's private
 * collections by reflection, so the scope theory can see which instances each hub currently holds.
 */
using System.Collections;
using System.Reflection;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Readings.Views;
using Galvinia.TraceNetCloud.Query.Services;
using Galvinia.TraceNetCloud.Tests.BlazorUIViews;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUI;

/// <summary>
/// The event hubs and the observers the web program's services register with them.
/// </summary>
public sealed class LiveEventObserverTests : ViewTestContext
{
    [Fact]
    public void An_alarm_state_reaches_the_cached_detail_of_the_panel_holding_the_circuit()
    {
        // The cached panel map holds one panel whose Circuits contains circuitId, so the message's
        // DeviceId points at a circuit inside that panel.
        Guid panelId = Guid.NewGuid(), circuitId = Guid.NewGuid();
        Answer<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>(_ => new() { [panelId] = new PanelDetailView { Circuits = { [circuitId] = new CircuitDetailView() } } });
        Answer<GetActiveAlarmsQuery, ActiveAlarmView>(_ => new());
        // The observer is resolved only for its side effect, and the result is discarded; the
        // message below is sent after it exists.
        Services.GetRequiredService<IAlarmStateUpdatedMessageObserver>();

        // The alarm type and state travel as enum names. The assertion reads them back as the
        // TemperatureLow key, device index 1 and the Active state.
        Services.GetRequiredService<AlarmEventHub>().ProcessNewEventMessage(new AlarmStateUpdatedMessage
            { DeviceId = circuitId, DeviceIndex = 1, AlarmType = nameof(EmbryxAlarmType.TemperatureLow), AlarmState = nameof(EmbryxAlarmState.Active) });

        // The circuit is read back through the persistent caching invoker, so the assertion checks
        // the cached detail and not a fresh query.
        var circuit = Services.GetRequiredService<IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>>()
            .Handle(new GetAllPanelDetailsQuery())[panelId].Circuits[circuitId];
        // The update may land after ProcessNewEventMessage returns, so the test polls for up to
        // 5000 ms instead of checking once.
        Assert.True(SpinWait.SpinUntil(() => circuit.Alarms.TryGetValue(nameof(EmbryxAlarmType.TemperatureLow), out var alarms)
                                             && alarms.TryGetValue(1, out var alarm) && alarm.State == EmbryxAlarmState.Active, 5000));
    }

    [Fact]
    public async Task A_panel_that_reaches_the_cache_after_it_was_selected_is_loaded_by_the_next_refresh()
    {
        Guid panelId = Guid.NewGuid();
        // Every answer returns this same dictionary object, so the panel added later is visible to
        // the next query.
        var panels = new Dictionary<Guid, PanelDetailView>();
        Answer<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>(_ => panels);
        var service = Services.GetRequiredService<IPanelDetailService>();
        // The panel is selected while the dictionary is still empty, so it cannot be loaded yet.
        await service.SetPanelDetail(panelId);

        panels[panelId] = new PanelDetailView { PanelId = panelId, PanelName = "P1" };
        // RefreshDataAsync is non-public, so it is found and invoked by reflection and its Task is
        // awaited. If the method is renamed, the null-forgiving lookup throws instead of failing
        // an assertion.
        await (Task)service.GetType().GetMethod("RefreshDataAsync", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(service, null)!;

        Assert.Equal("P1", service.PanelName);
    }

    [Fact]
    public void A_timezone_change_replayed_while_the_observer_is_built_reloads_the_site_settings()
    {
        var sites = new SiteSettings();
        // Registers the counting double, so every ForceRefresh call is visible as sites.Refreshes.
        Services.AddSingleton<ISiteSettingsProvider>(sites);
        // Empty answers for three queries, so resolving the observer below finds results without
        // any data.
        Answer<GetCircuitPanelMappingQuery, Dictionary<Guid, Guid>>(_ => new());
        Answer<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>(_ => new());
        Answer<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>>(_ => []);
        // The message is processed before any ISettingChangedMessageObserver has been resolved.
        Services.GetRequiredService<SettingEventHub>().ProcessNewEventMessage(new SettingChangeMessage
            { DeviceId = Guid.NewGuid(), SettingType = nameof(EmbryxNetworkDeviceSetting.NetworkDevicesTimezone) });

        Services.GetRequiredService<ISettingChangedMessageObserver>();

        // Exactly one refresh is expected, so a missed replay (0) and a doubled one (2) both fail.
        Assert.Equal(1, sites.Refreshes);
    }

    [Fact]
    public async Task A_live_ground_current_of_the_selected_circuit_joins_its_ground_current_history()
    {
        Guid circuitId = Guid.NewGuid();
        Answer<GetCircuitDetailQuery, CircuitDetailView>(q => new CircuitDetailView { CircuitId = q.CircuitId });
        Answer<GetCircuitReadingsQuery, CircuitReadingsView>(q => new CircuitReadingsView { CircuitId = q.CircuitId });
        var history = Services.GetRequiredService<ICircuitHistoryService>();
        // The ExternalId "0A1B" set here is the one the live message carries below.
        history.Circuit = new CircuitDetailView { CircuitId = circuitId, ExternalId = "0A1B" };
        // This loads a one-day window for the circuit before the live reading arrives.
        await history.SetCurrentCircuitReadings([circuitId], DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow);

        // The reading's value travels as the string "30" with unit "mA", and the assertion expects
        // it back as the number 30.
        Services.GetRequiredService<ReadingEventHub>().ProcessNewEventMessage(new NewReadingMessage
            { ExternalId = "0A1B", DeviceId = circuitId, ReadingType = "GroundCurrent", Reading = new UnitValue("mA", "30"), OccurredAt = DateTimeOffset.UtcNow });

        // Series 0 stays empty and series 1 gains exactly one point, so the ground current is
        // placed in the second series only.
        Assert.Empty(history.CurrentCircuitDetailView[0].TimeValues);
        Assert.Equal(30, Assert.Single(history.CurrentCircuitDetailView[1].TimeValues).Value);
    }

    /// <summary>
    /// A test double whose public Refreshes field counts ForceRefresh calls. The temperature unit
    /// is fixed at degC.
    /// </summary>
    private sealed class SiteSettings : ISiteSettingsProvider
    {
        public int Refreshes;
        public TemperatureUnitSetting TemperatureUnitDisplay => TemperatureUnitSetting.degC;
        public void ForceRefresh() => Refreshes++;
    }

    /// <summary>
    /// For each service type, an instance created in a new scope must appear among the hubs'
    /// observers while the scope lives, and must be gone after the scope is disposed.
    /// </summary>
    [Theory]
    [InlineData(typeof(ISettingsService))]
    [InlineData(typeof(IAlarmsService))]
    [InlineData(typeof(IAlarmManagementService))]
    [InlineData(typeof(ICircuitDetailService))]
    [InlineData(typeof(ICircuitHistoryService))]
    public void A_closed_circuit_scope_takes_its_service_off_every_hub(Type service)
    {
        // The service is resolved from a child scope, so disposing that scope ends this instance
        // only.
        var scope = Services.GetRequiredService<IServiceScopeFactory>().CreateScope();
        var instance = scope.ServiceProvider.GetRequiredService(service);
        Assert.Contains(instance, HubObservers());

        scope.Dispose();

        Assert.DoesNotContain(instance, HubObservers());
    }

    /// <summary>The observers every registered hub holds (its private observer list).</summary>
    private List<object> HubObservers() => Services
        .Where(d => d.ServiceType.Namespace == typeof(EventHub).Namespace && d.ServiceType.Name.EndsWith("EventHub"))
        .Select(d => Services.GetRequiredService(d.ServiceType))
        .SelectMany(hub => (hub.GetType().BaseType!.IsGenericType ? hub.GetType().BaseType! : hub.GetType())
            .GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
            .Select(f => f.GetValue(hub)).OfType<IEnumerable>().SelectMany(list => list.Cast<object>()))
        .ToList();
}
