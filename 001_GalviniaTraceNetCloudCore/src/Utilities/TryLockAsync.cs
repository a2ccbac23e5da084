namespace Galvinia.TraceNetCloud.Core.Utilities;

/// <summary>
/// Tries to take the semaphore asynchronously; DisposeAsync releases it only if it was taken.
/// </summary>
public sealed class TryLockAsync : IAsyncDisposable
{
    private readonly SemaphoreSlim _semaphore;
    private bool _hasLock;

    public TryLockAsync(SemaphoreSlim semaphore)
    {
        _semaphore = semaphore;
    }

    public async Task<bool> TryAcquireAsync(int timeoutMilliseconds)
    {
        if (!_hasLock)
        {
            _hasLock = await _semaphore.WaitAsync(timeoutMilliseconds).ConfigureAwait(false);
        }

        return _hasLock;
    }

    public ValueTask DisposeAsync()
    {
        if (_hasLock)
        {
            _hasLock = false;
            _semaphore.Release();
        }

        return default;
    }
}
