using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Timers;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.Util.Interfaces;
using Timer = System.Timers.Timer;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Caches;

/// <summary>
/// This class is needed to break out of the per-request fetching done by our api calls so that
/// we can both cache the results of our queries and not servie more than a configurable number
/// of calls to our home grown API. Instead of serving concurrent requests from the requests themselves,
/// we serve a cache instead and the api queries are done by timed calls.
///
/// This way, regardless of the number of concurrent blazor clients, the api gets a set number of calls
/// and our db gets a controlled number of queries.
///
/// By serving the results of the Handle call from the cache instead of the database we can 
/// simulate near real time performance while holding to a small number of db queries.
/// </summary>
/// <typeparam name="TQuery"></typeparam>
public sealed class PersistentCachingQueryHandlerInvoker<TQuery, TReturn> : IPersistentCachingQueryHandlerInvoker<TQuery, TReturn>, IDisposable
    where TQuery : IQuery
    where TReturn : class
{
    /// <summary>
    /// Static, so it is shared by every closed generic type: at most two fetches run at once across
    /// all of these caches.
    /// </summary>
    private static readonly SemaphoreSlim _globalRefreshSemaphore = new(2);
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly ILogHelper _logHelper;
    private readonly Timer _timer;
    private readonly TimeSpan _refreshIntervalSetting = TimeSpan.FromSeconds(10);
    private readonly TimeSpan _idleRefreshIntervalSetting = TimeSpan.FromSeconds(120);
    /// <summary>
    /// Saturates at 255 instead of wrapping to 0, which would make a busy cache look idle.
    /// </summary>
    private byte _requestsSinceLastRefresh;
    private bool _disposed;
    /// <summary>
    /// Keyed by the query serialized to JSON, so queries with equal property values share one
    /// entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, TReturn> _cache = new();

    /// <summary>
    /// Tracks if the cache is currently idle, meaning no requests have been made in the current refresh period.
    /// This allows us to adjust the refresh interval dynamically based on usage.
    /// </summary>
    private bool _isIdle = true;
    private readonly object _refreshLock = new();

    public PersistentCachingQueryHandlerInvoker(IServiceScopeFactory serviceScopeFactory, ILogHelper logHelper, IApplicationSettingsProvider applicationSettingsProvider)
    {
        _serviceScopeFactory = serviceScopeFactory;
        _logHelper = logHelper;

        if (applicationSettingsProvider.ReceiverServiceSettings is WebSettings settings)
        {
            _refreshIntervalSetting = TimeSpan.FromSeconds(settings.Timers.QueryCacheRefreshIntervalSeconds);
            _idleRefreshIntervalSetting =
                TimeSpan.FromSeconds(settings.Timers.IdleQueryCacheRefreshIntervalSeconds);
        }

        // The timer starts at the idle interval and switches to the active interval on the first
        // request.
        _timer = new Timer(_idleRefreshIntervalSetting.TotalMilliseconds);
        _timer.Elapsed += RefreshCache;
        // One-shot timer, restarted in RefreshCache only by the thread that held the refresh lock.
        _timer.AutoReset = false;
        _timer.Enabled = true;
    }

    public TReturn Handle(TQuery query, bool forceRefresh = false)
    {
        var key = JsonConvert.SerializeObject(query);
        // The counter is not synchronized; concurrent increments may be lost, which only affects
        // idle detection.
        if (_requestsSinceLastRefresh < byte.MaxValue)
        {
            _requestsSinceLastRefresh++;
        }

        // A forced refresh only runs while the timer is enabled; it refreshes synchronously on the
        // caller's thread before the cached value is returned.
        if (forceRefresh && _timer.Enabled)
        {
            //  Stop the timer so that we can do a fresh fetch 
            _timer.Stop();
            RefreshCache(null, null!);
        }

        // The first request after an idle period shortens the next refresh to the active interval.
        if (_isIdle)
        {
            _isIdle = false;
            _timer.Interval = _refreshIntervalSetting.TotalMilliseconds;
        }

        // A cache miss fetches synchronously; after that the value is served from the cache until
        // the next refresh.
        return _cache.GetOrAdd(key, _ => FetchData(query));
    }

    private void RefreshCache(object sender, ElapsedEventArgs e)
    {
        bool elapsedTimerRestartRequired = false;
        void SetNextTimerInterval()
        {
            // A period with no requests drops back to the longer idle interval, e.g. 120 seconds
            // instead of 10.
            _isIdle = _requestsSinceLastRefresh == 0;
            _timer.Interval = _isIdle 
                ? _idleRefreshIntervalSetting.TotalMilliseconds 
                : _refreshIntervalSetting.TotalMilliseconds;
            _requestsSinceLastRefresh = 0;
        }

        try
        {
            using var tryLock = new TryLock(_refreshLock);
            
            //  In the case of multiple running cache elapsed event timers, try to lock.  If we didn't get the lock
            //  we exit.  This would happen in the case of a manually forced refresh that's in progress
            //  immediately in tandem with the regular elapsed timer.  The takeaway is we just don't communicate the
            //  disabling of the elapsed timer in this case at all since it's alreadly doing what it needs to do.
            if (!tryLock.HasLock)
            {
                return;
            }
            
            elapsedTimerRestartRequired = true; //  We'll set this to false to all but a single thread that initially
                                                //  elapses the timer at any one time.
            
            foreach (var key in _cache.Keys)
            {
                // Keys are rebuilt into queries from their JSON, so a query type must round-trip
                // through Json.NET.
                var query = JsonConvert.DeserializeObject<TQuery>(key);
                var result = FetchData(query);
                
                // A failed fetch returns default; the previous value is kept until the next
                // successful refresh.
                if (result is null)
                {
                    continue;
                }

                _cache.AddOrUpdate(key!, _ => result, (_, _) => result);
            }

            SetNextTimerInterval();
        }
        catch (Exception ex)
        {
            _logHelper.LogException("An exception occurred while attempting to refresh a cache", ex);
        }
        finally
        {
            if (elapsedTimerRestartRequired)
            {
                _timer.Start();
            }
        }
    }

    /// <summary>
    /// Returns default when the handler throws; the exception is logged, not rethrown.
    /// </summary>
    private TReturn? FetchData(TQuery query)
    {
        try
        {
            // Wait sits inside the try, so if it throws, the finally still releases a slot that
            // was never taken.
            _globalRefreshSemaphore.Wait();

            using var scope = _serviceScopeFactory.CreateScope();
            var service = scope.ServiceProvider.GetRequiredService<IQueryHandler<TQuery, TReturn>>();
            return service.Handle(query);
        }
        catch (Exception ex)
        {
            _logHelper.LogException($"An exception occurred while attempting to service a query: {query}", ex);
            return default;
        }
        finally
        {
            _globalRefreshSemaphore.Release();
        }
    }

    private void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            _timer?.Dispose();
            _cache.Clear();
        }

        _disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
