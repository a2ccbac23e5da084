using System.Runtime.CompilerServices;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// The programs under test park thread-pool threads in blocking loops (the receivers' accumulators,
/// the event hubs' Task.WaitAll). With the tests running side by side, the pool's slow growth would
/// otherwise hold back for seconds the work that other tests wait on.
/// </summary>
internal static class ThreadPoolSetup
{
    [ModuleInitializer]
    internal static void RaiseMinimumThreads() => ThreadPool.SetMinThreads(64, 64);
}
