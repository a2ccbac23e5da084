/*
 * Warms six query caches at startup by sending one query, built with its parameterless
 * constructor, to each injected persistent caching invoker. The constructor stores the six
 * invokers and then starts InitializeAsync without waiting for it. InitializeAsync queues every
 * Handle call on the thread pool so the six fetches overlap instead of running one after another.
 * Construction finishes as soon as the work is queued, so the object is usable before any query
 * has returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Caches;

/// <summary>
/// This class serves a couple of purposes:
///  1. It primes the persistent query caches with all the data that will most likely be needed whenever the user first logs onto the cloud.
///  2. It de-dupes any queries that share data from having to fetch the same data from the db multiple times.
/// </summary>
public class CachePreloader : ICachePreloader
{
    /// <summary>
    /// Each invoker is typed by its query and result types, so these generic arguments must match
    /// what the container can supply or construction of this class fails.
    /// </summary>
    private readonly IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView>
        _siteOverviewQueryCache;

    private readonly IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView>
        _activeAlarmsQueryCache;

    private readonly IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView>
        _networkManagementQueryCache;

    private readonly IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>>
        _circuitStatusQueryCache;
    
    private readonly IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>
        _getAllPanelDetailsQueryHandler;
    
    private readonly IPersistentCachingQueryHandlerInvoker<GetCircuitPanelMappingQuery, Dictionary<Guid, Guid>>
        _getCircuitPanelMappingQueryHandler;

    public CachePreloader(
        IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> siteOverviewQueryCache,
        IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> activeAlarmsQueryCache,
        IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView>
            networkManagementQueryCache,
        IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>>
            circuitStatusQueryCache,
        IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>>
            getAllPanelDetailsQueryHandler,
        IPersistentCachingQueryHandlerInvoker<GetCircuitPanelMappingQuery, Dictionary<Guid, Guid>>
        getCircuitPanelMappingQueryHandler)
    {
        _siteOverviewQueryCache = siteOverviewQueryCache;
        _activeAlarmsQueryCache = activeAlarmsQueryCache;
        _networkManagementQueryCache = networkManagementQueryCache;
        _circuitStatusQueryCache = circuitStatusQueryCache;
        _getAllPanelDetailsQueryHandler = getAllPanelDetailsQueryHandler;
        _getCircuitPanelMappingQueryHandler = getCircuitPanelMappingQueryHandler;

        // A constructor cannot await, so the preload is started here and runs on after the
        // constructor returns; only the queueing of the six tasks happens before that.
        InitializeAsync();
    }

    /// <summary>
    /// Declared async void so the constructor can call it without a task to hold.
    /// </summary>
    private async void InitializeAsync()
    {
        // Capacity 6 matches the six invokers, and each query uses its default form, so only that
        // form of each query is warmed.
        var tasks = new List<Task>(6)
        {
            Task.Run(() => _siteOverviewQueryCache.Handle(new GetSiteOverviewQuery())),
            Task.Run(() => _activeAlarmsQueryCache.Handle(new GetActiveAlarmsQuery())),
            Task.Run(() => _networkManagementQueryCache.Handle(new GetNetworkManagementTreeQuery())),
            Task.Run(() => _circuitStatusQueryCache.Handle(new GetCircuitStatusesQuery())),
            Task.Run(() => _getAllPanelDetailsQueryHandler.Handle(new GetAllPanelDetailsQuery())),
            Task.Run(() => _getCircuitPanelMappingQueryHandler.Handle(new GetCircuitPanelMappingQuery()))
        };

        // Ends the method once all six Handle calls have finished; nothing waits on this, so it
        // never delays the constructor.
        await Task.WhenAll(tasks);
    }
}
