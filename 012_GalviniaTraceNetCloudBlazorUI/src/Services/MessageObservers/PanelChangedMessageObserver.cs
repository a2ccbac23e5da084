using System.Threading;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers
{
    /// <summary>
    /// Refreshes the cached site overview and network tree whenever a panel change is published, so
    /// later reads of those caches see the new panel state.
    /// </summary>
    public class PanelChangedMessageObserver : IPanelChangedMessageObserver
    {
        private readonly PanelChangedEventHub _eventHub;
        private readonly IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, Query.QueryHandlers.Overview.Views.SiteOverviewView> _siteOverviewCache;
        private readonly IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, Query.QueryHandlers.Overview.Views.NetworkManagementTreeView> _networkTreeCache;
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        public PanelChangedMessageObserver(PanelChangedEventHub eventHub, IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, Query.QueryHandlers.Overview.Views.SiteOverviewView> siteOverviewCache, IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, Query.QueryHandlers.Overview.Views.NetworkManagementTreeView> networkTreeCache)
        {
            _eventHub = eventHub;
            _siteOverviewCache = siteOverviewCache;
            _networkTreeCache = networkTreeCache;
            // Registering in the constructor means the hub's latest message, if any, is delivered
            // to this observer straight away.
            _eventHub.RegisterObserver(this);
        }

        /// <summary>
        /// Async void because the hub calls Update synchronously; exceptions must not escape, since
        /// nothing awaits this method.
        /// </summary>
        public async void Update(PanelChangedMessage eventMessage)
        {
            // If a panel change comes in while a batch is already processing, we can skip this one, 
            // as whatever we are adding will have already been captured in the current processing batch. 
            // If not in the current batch, then it will get dealt with in the next processing batch. 
            bool gotSemaphore = await _semaphore.WaitAsync(0);
            if (!gotSemaphore)
            {
                return;
            }

            // The two refreshes are independent and run in parallel; the semaphore is held until
            // both finish.
            var siteOverviewTask = Task.Run(() =>
                _siteOverviewCache.Handle(new GetSiteOverviewQuery(), true));

            var networkTreeTask = Task.Run(() =>
                _networkTreeCache.Handle(new GetNetworkManagementTreeQuery(), true));

            try
            {
                // A failed refresh is swallowed so the semaphore is still released and the next
                // panel change can refresh again.
                await Task.WhenAll(siteOverviewTask, networkTreeTask);
            }
            catch
            {
                // Ignore it
            }
            finally
            {
                _semaphore.Release();
            }
        }

        public void Dispose()
        {
            _eventHub.UnregisterObserver(this);
        }
    }
}
