using Galvinia.TraceNetCloud.Core.Database;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// Connection strings of a database server that cannot be reached (a closed local port); counts the
/// reads of the main one, which the programs read once for each connection they open.
/// </summary>
public sealed class UnreachableDatabase : IConnectionStringProvider
{
    private const string Unreachable = "Server=127.0.0.1,1;Connect Timeout=1;Pooling=false";
    private int _reads;

    public string DecryptedGenesisServerConnectionString
    {
        get
        {
            Interlocked.Increment(ref _reads);
            return Unreachable;
        }
    }

    public string DecryptedIdentityServerConnectionString => Unreachable;

    public string DecryptedOpcServerConnectionString => Unreachable;

    /// <summary>Waits up to ten seconds for the main connection string to have been read count times.</summary>
    public bool WaitForReads(int count) => SpinWait.SpinUntil(() => Volatile.Read(ref _reads) >= count, TimeSpan.FromSeconds(10));
}
