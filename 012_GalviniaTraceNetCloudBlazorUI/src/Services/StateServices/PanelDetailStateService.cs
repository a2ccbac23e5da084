/*
 * Holds the state behind one panel's detail view: the panel read from the cached all-panels
 * dictionary, its listed circuits sorted by number, and the selected circuit. The base class
 * receives the configured refresh interval in seconds. When it calls RefreshDataAsync, the current
 * panel is read again and CircuitUpdated is awaited once per circuit. Selection changes raise
 * SelectedCircuitChanged, and MarkCircuitAsLoaded raises AllCircuitsLoaded once every circuit is
 * flagged. Callers assign the callback properties, which default to no-ops.
 */
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;


namespace Galvinia.TraceNetCloud.BlazorUI.Services.StateServices
{ 
    public class PanelDetailStateService(
        IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>> getAllPanelDetailsQueryHandler,
        IGenesisServerSettingsProvider settingsProvider,
        IWebConsoleLogger consoleLogger)
        : RefreshingDataServiceBase(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds),
            IPanelDetailService
    {
        private readonly IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>> _getAllPanelDetailsQueryHandler = getAllPanelDetailsQueryHandler;
        public string PanelName => PanelDetailView.PanelName;
        /// <summary>
        /// Starts as an empty view, so PanelName and circuit lookups work before SetPanelDetail is
        /// first called.
        /// </summary>
        private PanelDetailView PanelDetailView { get; set; } = new();
        public Guid SelectedCircuitId { get; set; }
        public Guid CurrentPanelId { get; private set; }
        public List<CircuitDetailView> SortedCircuits { get; private set; } = [];


        /// <summary>
        /// No-op defaults let these callbacks be invoked without null checks.
        /// </summary>
        public Action<Guid> SelectedCircuitChanged { get; set; } = _ => { };
        public Func<CircuitDetailView, Task> CircuitUpdated { get; set; } = _ => Task.CompletedTask;
        public Action AllCircuitsLoaded { get; set; } = () => { };
        public Func<Task> RefreshView { get; set; } = () => Task.CompletedTask;

        /// <summary>
        /// Keeps PanelDetailView and CurrentPanelId assigned together as one pair.
        /// </summary>
        private readonly object _dataFetchLock = new object();

        protected override bool CanRefreshData()
        {
            // Always true, so this service never asks the base class to skip a refresh.
            return true;
        }

        protected override async Task RefreshDataAsync()
        {
            if (PanelDetailView == null)
                return;

            // Reads the same panel id again; before any SetPanelDetail call that id is Guid.Empty,
            // which gives an empty view unless the dictionary holds that key.
            await SetPanelDetail(CurrentPanelId);

            foreach (var circuit in PanelDetailView.Circuits.Values)
            {
                // Awaited one circuit at a time, in dictionary order, including circuits left out
                // of SortedCircuits.
                await CircuitUpdated.Invoke(circuit);
            }
        }

        public Task SetPanelDetail(Guid panelId)
        {
            Task<PanelDetailView> GetPanelDetail()
            {
                // A panel id missing from the cached dictionary yields a new empty
                // PanelDetailView, never null.
                var result = _getAllPanelDetailsQueryHandler.Handle(new GetAllPanelDetailsQuery(), false);

                return Task.FromResult(result.TryGetValue(panelId, out var value)
                    ? value
                    : new PanelDetailView());
            }

            lock (_dataFetchLock)
            {
                // The task comes from Task.FromResult and is already complete, so .Result returns
                // at once.
                PanelDetailView = GetPanelDetail().Result;
                CurrentPanelId = panelId;
            }

            var sortedCircuits = new List<CircuitDetailView>();
            // Only circuits with ShowInList, in ascending CircuitNumber; the list is built fully
            // and then assigned, so readers never see a partly built list.
            sortedCircuits.AddRange(PanelDetailView.Circuits.Values.Where(c => c.ShowInList)
                .OrderBy(c => c.CircuitNumber));

            SortedCircuits = sortedCircuits;

            return Task.CompletedTask;
        }

        public void MarkCircuitAsLoaded(Guid circuitId)
        {
            // Unknown circuit ids are ignored.
            if (!PanelDetailView.Circuits.TryGetValue(circuitId, out var circuit))
                return;
            
            circuit.Loaded = true;

            // All covers hidden circuits too, so with four circuits of which one is unlisted, the
            // event fires only after all four are marked. It fires again on each later call once
            // all are loaded.
            if (PanelDetailView.Circuits.Values.All(c => c.Loaded))
            {
                AllCircuitsLoaded?.Invoke();
            }
        }

        public void SetSelectedCircuit(Guid circuitId)
        {
            // Guid.Empty means pick a default: the first circuit in dictionary order, not
            // SortedCircuits, chosen through ChangeSelectedCircuit so the change event is raised.
            // With no circuits, Guid.Empty is stored directly.
            if (circuitId == Guid.Empty && PanelDetailView.Circuits.Any())
            {
                ChangeSelectedCircuit(PanelDetailView.Circuits.Values.First().CircuitId);
            }
            else
            {
                SelectedCircuitId = circuitId;
            }
        }

        public void ChangeSelectedCircuit(Guid circuitId)
        {
            // An unchanged selection raises no event.
            if (SelectedCircuitId == circuitId)
                return;
            
            SetSelectedCircuit(circuitId);
            // For Guid.Empty, SetSelectedCircuit recurses into this method with the first circuit
            // id and may raise the event there; this call raises it again with the final id.
            SelectedCircuitChanged.Invoke(SelectedCircuitId);
        }

        public void ChangeSelectedCircuit(Enumerations.NavigationOption item)
        {
            if (SortedCircuits.Count == 0)
                return;

            // If the selection is not in SortedCircuits, FirstOrDefault gives null, IndexOf
            // returns -1 and Math.Max clamps it to 0. E.g. with three listed circuits and a hidden
            // one selected, Next selects SortedCircuits[1] and Previous does nothing.
            var currentIndex = Math.Max(0, SortedCircuits.IndexOf(SortedCircuits.FirstOrDefault(circuit => circuit.CircuitId == SelectedCircuitId)));

            switch (item)
            {
                case Enumerations.NavigationOption.Next:
                    // Navigation stops at either end instead of wrapping around.
                    if (currentIndex == SortedCircuits.Count - 1) return;
                    ChangeSelectedCircuit(SortedCircuits[currentIndex + 1].CircuitId);
                    break;
                case Enumerations.NavigationOption.Previous:
                    if (currentIndex == 0) return;
                    ChangeSelectedCircuit(SortedCircuits[currentIndex - 1].CircuitId);
                    break;
            }
        }
    }
}
