/*
 * Reloads the site overview and network management tree caches for every
 * device-registration-changed message from its hub. It registers in the constructor and
 * unregisters in Dispose. A one-slot semaphore makes each message wait its turn, so overlapping
 * messages give sequential reloads, one per message. For example, three messages arriving together
 * produce three reloads in a row.
 */
using BlazorInputFile;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers
{
    public class DeviceRegistrationChangedMessageObserver : IDeviceRegistrationChangedMessageObserver
    {
        private readonly DeviceRegistrationChangedEventHub _eventHub;
        private readonly IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> _siteOverviewCache;
        private readonly IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView> _networkTreeCache;
        private readonly SemaphoreSlim _semaphore = new(1, 1);

        public DeviceRegistrationChangedMessageObserver(
            DeviceRegistrationChangedEventHub eventHub,
            IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> siteOverviewCache,
            IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView> networkTreeCache)
        {
            _eventHub = eventHub;
            _siteOverviewCache = siteOverviewCache;
            _networkTreeCache = networkTreeCache;

            _eventHub.RegisterObserver(this);
        }

        public async void Update(DeviceRegistrationChangedMessage eventMessage)
        {
            // Waits for any reload already underway, so overlapping messages are applied in turn
            // rather than skipped.
            var lockAcquired = await _semaphore.WaitAsync(Timeout.Infinite);
            if (!lockAcquired) return;

            // Both caches are asked with true and reloaded in parallel; the tasks start only after
            // this caller holds the semaphore.
            var siteOverviewTask = Task.Run(() => _siteOverviewCache.Handle(new GetSiteOverviewQuery(), true));
            var networkTreeTask = Task.Run(() => _networkTreeCache.Handle(new GetNetworkManagementTreeQuery(), true));

            try
            {
                // Failures of either reload are ignored by the empty catch.
                await Task.WhenAll(siteOverviewTask, networkTreeTask);
            }
            catch
            {
            }
            finally
            {
                // Releasing in finally lets the next waiting message proceed even after a failed
                // reload.
                _semaphore.Release();
            }
        }

        public void Dispose()
        {
            _eventHub.UnregisterObserver(this);
        }
    }
}
