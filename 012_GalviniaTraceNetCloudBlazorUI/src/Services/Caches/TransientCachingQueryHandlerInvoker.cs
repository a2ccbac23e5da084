/*
 * Wraps a query handler with a short-lived memory cache. Handle builds a key from the two type
 * names and the query's JSON, and returns a stored result if one is present. Otherwise it resolves
 * the handler in a new scope, runs it and stores the result for the configured duration.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Caches;

public class TransientCachingQueryHandlerInvoker<TQuery, TReturn> : ITransientCachingQueryHandlerInvoker<TQuery, TReturn>
    where TQuery : IQuery
{
    private readonly IServiceScopeFactory _serviceScopeFactory;
    private readonly IMemoryCache _cache;
    /// <summary>
    /// Kept only when the settings are not WebSettings; otherwise replaced by the configured
    /// eviction interval.
    /// </summary>
    private readonly TimeSpan _cacheDuration = TimeSpan.FromSeconds(10);

    public TransientCachingQueryHandlerInvoker(IServiceScopeFactory serviceScopeFactory, IMemoryCache cache, IApplicationSettingsProvider applicationSettingsProvider)
    {
        _serviceScopeFactory = serviceScopeFactory;
        _cache = cache;
        if (applicationSettingsProvider.ReceiverServiceSettings is WebSettings settings)
        {
            _cacheDuration = TimeSpan.FromSeconds(settings.Timers.TransientCacheEvictionIntervalSeconds);
        }
    } 

    public TReturn? Handle(TQuery query)
        {
            // Keys combine the query and return type names with the query's JSON, so two query types that
            // serialize the same way keep separate entries in the shared IMemoryCache.
            var key = typeof(TQuery).FullName + "|" + typeof(TReturn).FullName + "|" + JsonConvert.SerializeObject(query);

            if (_cache.TryGetValue(key, out TReturn cachedResult))
            {
                return cachedResult;
            }

            // A new scope per miss means scoped dependencies of the handler are created and
            // disposed within this one call.
            using var scope = _serviceScopeFactory.CreateScope();
            var service = scope.ServiceProvider.GetService<IQueryHandler<TQuery, TReturn>>();
            var result = service.Handle(query);

            // The duration counts from now, so a result stored at t=0 with 10 seconds has expired
            // by t=10, and the next call runs the handler again.
            _cache.Set(key, result, _cacheDuration);
            
            return result;
        }
}
