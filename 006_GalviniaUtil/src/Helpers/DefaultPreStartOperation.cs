/*
 * A no-op pre-start operation whose already completed task lets startup continue immediately.
 */
using System.Threading;
using System.Threading.Tasks;
using Galvinia.Util.Interfaces;

namespace Galvinia.Util.Helpers;
internal class DefaultPreStartOperation : IPreStartOperation
{
    public Task RunPreStartOperationsAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
