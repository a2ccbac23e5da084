namespace Galvinia.TraceNetCloud.Core.Utilities;

/// <summary>
/// Waits for the named system mutex on construction and releases it on Dispose, so the work in
/// between is serialised across every process that uses the same name.
/// </summary>
public sealed class AutoMutex : IDisposable
{
    private readonly Mutex _mutex;
    private bool _hasMutex;

    public AutoMutex(string name)
    {
        _mutex = new Mutex(false, name);
        try
        {
            _mutex.WaitOne();
        }
        catch (AbandonedMutexException)
        {
            // The previous owner ended without releasing it; the mutex now belongs to this thread.
        }
        _hasMutex = true;
    }

    public void Dispose()
    {
        if (_hasMutex)
        {
            _hasMutex = false;
            _mutex.ReleaseMutex();
        }
        _mutex.Dispose();
    }
}
