/*
 * A pre-start step that gives the host's cancellation token to the singleton reading accumulator,
 * so it can see when shutdown begins. It finishes synchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.ReadingReceiver.Definitions;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.ReadingReceiver.PreStart;

internal class SetCancellationTokenIntoReadingAccumulator : IPreStartOperation
{
    private readonly IReadingAccumulator _readingAccumulator;

    public SetCancellationTokenIntoReadingAccumulator(IReadingAccumulator readingAccumulator)
    {
        _readingAccumulator = readingAccumulator;
    }

    public Task RunPreStartOperationsAsync(CancellationToken cancellationToken)
    {
        _readingAccumulator.SetCancellationToken(cancellationToken);
        return Task.CompletedTask;
    }
}
