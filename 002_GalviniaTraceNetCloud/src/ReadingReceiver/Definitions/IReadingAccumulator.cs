/*
 * Lets callers supply a cancellation token and queue one reading at a time for batching.
 */
using System.Threading;
using Galvinia.TraceNetCloud.ReadingReceiver.Caches;

namespace Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
public interface IReadingAccumulator
{
    void SetCancellationToken(CancellationToken cancellationToken);
    void AddReading(ReadingDto reading);
}
