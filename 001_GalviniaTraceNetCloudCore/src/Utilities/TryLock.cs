namespace Galvinia.TraceNetCloud.Core.Utilities;

/// <summary>
/// Tries to enter the monitor of the lock object, waiting at most timeoutMilliseconds (by default not
/// at all). HasLock tells whether it was taken; Dispose releases it.
/// </summary>
public sealed class TryLock : IDisposable
{
    private readonly object _lockObject;

    public TryLock(object lockObject, int timeoutMilliseconds = 0)
    {
        _lockObject = lockObject;
        HasLock = Monitor.TryEnter(lockObject, timeoutMilliseconds);
    }

    public bool HasLock { get; private set; }

    public void Dispose()
    {
        if (!HasLock) return;

        HasLock = false;
        Monitor.Exit(_lockObject);
    }
}
