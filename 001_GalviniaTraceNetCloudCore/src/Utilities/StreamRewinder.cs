namespace Galvinia.TraceNetCloud.Core.Utilities;

/// <summary>
/// Rewinds a seekable stream to its start when created and again when disposed, so the work in
/// between reads the whole stream and the caller can read it again afterwards.
/// </summary>
public sealed class StreamRewinder : IDisposable
{
    private readonly Stream _stream;

    public StreamRewinder(Stream stream)
    {
        _stream = stream;
        Rewind();
    }

    public void Dispose()
    {
        Rewind();
    }

    private void Rewind()
    {
        if (_stream.CanSeek)
        {
            _stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
