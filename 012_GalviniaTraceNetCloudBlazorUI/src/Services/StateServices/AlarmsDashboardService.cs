/*
 * Keeps the latest active alarms and circuit statuses for a dashboard and reloads them on the base
 * class's refresh timer. Both queries run through FetchCircuitStatus, which the constructor calls
 * once and RefreshDataAsync calls on each tick. A non-blocking lock and a five-second throttle
 * keep fetches from overlapping or repeating too soon. AlarmUpdated is raised only after an actual
 * fetch. The other callbacks start as no-op actions, so they can be invoked without a null check.
 */
using Microsoft.AspNetCore.Http;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.StateServices
{
	public class AlarmsDashboardService : RefreshingDataServiceBase, IAlarmsDashboardService
	{
        private readonly IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> _getAlarmsDeviceQueryHandler;
		private readonly IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>> _getCircuitStatusQueryHandler;

        public IEnumerable<CircuitStatusView> CircuitStatusView { get; private set; }
        public ActiveAlarmView ActiveAlarmView { get; private set; } = new(); 
        
        public List<DashboardViewItem> LockedOutCircuits { get; set; } = new List<DashboardViewItem>();
        public Action ReadingUpdated { get; set; } = () => { };
		public Action SettingUpdated { get; set; } = () => { };
		public Action AlarmUpdated { get; set; } = () => { };
        public Action CircuitsLockedOut { get; set; } = () => { };

        private static readonly TimeSpan ThrottleInterval = TimeSpan.FromSeconds(5);
		private DateTime _lastFetch = DateTime.MinValue;

		private readonly object _fetchLock = new object();

		public AlarmsDashboardService(IPersistentCachingQueryHandlerInvoker<GetActiveAlarmsQuery, ActiveAlarmView> getAlarmsDeviceQueryHandler,
            IPersistentCachingQueryHandlerInvoker<GetCircuitStatusesQuery, IEnumerable<CircuitStatusView>> getCircuitStatusQueryHandler,
            IGenesisServerSettingsProvider settingsProvider, 
            IWebConsoleLogger consoleLogger) : base(consoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
		{
			_getAlarmsDeviceQueryHandler = getAlarmsDeviceQueryHandler;
			_getCircuitStatusQueryHandler = getCircuitStatusQueryHandler;

			// Fills both views at construction, which also starts the throttle window.
			FetchCircuitStatus();
		}

		private Task<bool> FetchCircuitStatus()
        {
            // Takes the lock with a zero wait, so a call made during a running fetch gives up at
            // once instead of waiting.
            using var lockResult = new TryLock(_fetchLock, 0);

            if (!lockResult.HasLock)
            {
                return Task.FromResult(false);
            }

            var now = DateTime.Now;

            // With a last fetch at second 0, a call at second 4 or 5 is skipped and a call at
            // second 6 fetches.
            if ((now - _lastFetch) <= ThrottleInterval)
            {
                return Task.FromResult(false);
            }

			ActiveAlarmView = null;
            GC.Collect();
			ActiveAlarmView = _getAlarmsDeviceQueryHandler.Handle(new GetActiveAlarmsQuery(), false);

			CircuitStatusView = _getCircuitStatusQueryHandler.Handle(new GetCircuitStatusesQuery(), false);

			// Recorded only after both queries succeed, so a throwing query lets the next call
			// retry at once.
			_lastFetch = now;
			return Task.FromResult(true);
        }

        protected override bool CanRefreshData()
        {
            return true;
        }

        protected override async Task<Task> RefreshDataAsync()
		{
			// Returns false whenever the lock or the throttle blocked the fetch.
			bool didFetch = await FetchCircuitStatus();

			if (didFetch)
			{
                AlarmUpdated.Invoke();
            }

			return Task.CompletedTask;
        }
	}
}
