/*
 * Keeps the latest active system alert view, fetching it once at construction and again on the
 * base class's refresh ticks. Fetches are throttled to one per five-second window and are skipped
 * while another caller holds the fetch lock. AlertUpdated is raised only after a tick that
 * actually fetched.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Threading.Tasks;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Microsoft.Extensions.Configuration;
using Galvinia.TraceNetCloud.Core.Utilities;
using System.Net.NetworkInformation;
using System.IO.Compression;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.StateServices
{
    public class HealthMonitorService : RefreshingDataServiceBase, IHealthMonitorService
    {
        private readonly IQueryHandlerInvoker<GetActiveSystemAlertQuery, ActiveSystemAlertView>
            _getAlertsQueryHandler;

        public ActiveSystemAlertView ActiveSystemAlertView { get; private set; } = new();
        public Action AlertUpdated { get; set; } = () => { };

        /// <summary>
        /// For example, a fetch at 10:00:00 makes a tick at 10:00:04 return false, while a tick at
        /// 10:00:06 fetches again.
        /// </summary>
        private static readonly TimeSpan ThrottleInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// MinValue lets the very first call, the one made by the constructor, pass the throttle
        /// check.
        /// </summary>
        private DateTime _lastFetch = DateTime.MinValue;
        private readonly object _fetchLock = new();

        public HealthMonitorService(
            IQueryHandlerInvoker<GetActiveSystemAlertQuery, ActiveSystemAlertView>
                getAlertsDeviceQueryHandler,
            IGenesisServerSettingsProvider settingsProvider,
            IWebConsoleLogger consoleLogger)
            : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
        {
            _getAlertsQueryHandler = getAlertsDeviceQueryHandler;

            // Loads the first view immediately, so ActiveSystemAlertView is filled before any
            // refresh tick.
            FetchLiveAlert();
        }

        private void CheckDbMemoryHealth()
        {
        }

        private void CheckQueueHealth()
        {
        }

        private void CheckGatewayHealth()
        {
        }

        private void CheckBridgeFirmwareVersion()
        {
        }

        private void CheckServices()
        {
        }

        private bool FetchLiveAlert()
        {
            // Does not wait for the lock: when another fetch holds it, this call returns false and
            // fetches nothing.
            using var tryLock = new TryLock(_fetchLock);
            if (!tryLock.HasLock)
                return false;

            var now = DateTime.Now;
            if (now - _lastFetch <= ThrottleInterval)
                return false;

            ActiveSystemAlertView = _getAlertsQueryHandler.Handle(new GetActiveSystemAlertQuery());
            // _lastFetch is updated only after the query returns, so a query that throws does not
            // start a new throttle window.
            _lastFetch = now;

            return true;
        }

        protected override bool CanRefreshData() => true;

        protected override Task RefreshDataAsync()
        {
            if (FetchLiveAlert())
                AlertUpdated();

            return Task.CompletedTask;
        }
    }
}
