/*
 * Reloads the site overview and network management tree caches whenever a controller-changed
 * message arrives from its hub, folding bursts of messages into as few reloads as possible. The
 * observer registers with the hub when constructed and unregisters in Dispose. A one-slot
 * semaphore lets only one caller reload at a time. A volatile pending flag passes later messages
 * to that caller instead of queuing them.
 */
using BlazorInputFile;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.Util;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers
{
    public class ControllerChangedMessageObserver : IControllerChangedMessageObserver
    {
        private readonly ControllerChangedEventHub _eventHub;
        private readonly IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> _siteOverviewCache;
        private readonly IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView> _networkTreeCache;
        private readonly SemaphoreSlim _semaphore = new(1, 1);
        /// <summary>
        /// Set by every Update and cleared just before each reload pass; volatile so the looping
        /// caller sees writes made by other callers.
        /// </summary>
        private volatile bool _reloadPending;

        public ControllerChangedMessageObserver(
            ControllerChangedEventHub eventHub,
            IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> siteOverviewCache,
            IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView> networkTreeCache)
        {
            _eventHub = eventHub;
            _siteOverviewCache = siteOverviewCache;
            _networkTreeCache = networkTreeCache;

            _eventHub.RegisterObserver(this);
        }

        public async void Update(ControllerChangedMessage eventMessage)
        {
            // WaitAsync(0) does not queue. A message that arrives while a reload is running marks
            // a reload as pending, and the running caller reloads again once it has finished.
            _reloadPending = true;
            // Trace: message A takes the semaphore and reloads; B and C arrive, set the flag, fail
            // WaitAsync(0) and return; when A releases, the flag is still true, so A loops and
            // does one more reload covering both.
            while (_reloadPending && await _semaphore.WaitAsync(0))
            {
                try
                {
                    // Cleared before the reload rather than after, so a message that arrives
                    // mid-reload sets it again and earns another pass.
                    _reloadPending = false;
                    // Both caches are asked with true and reloaded in parallel on the thread pool.
                    var siteOverviewTask = Task.Run(() => _siteOverviewCache.Handle(new GetSiteOverviewQuery(), true));
                    var networkTreeTask = Task.Run(() => _networkTreeCache.Handle(new GetNetworkManagementTreeQuery(), true));

                    await Task.WhenAll(siteOverviewTask, networkTreeTask);
                }
                catch
                {
                }
                finally
                {
                    // Released on every path, including failures swallowed by the empty catch, so
                    // the next pass or message can enter.
                    _semaphore.Release();
                }
            }
        }

        public void Dispose()
        {
            _eventHub.UnregisterObserver(this);
        }
    }
}
