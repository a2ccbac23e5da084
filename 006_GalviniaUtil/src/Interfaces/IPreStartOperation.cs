/*
 * An asynchronous operation that takes a cancellation token and returns a Task for callers to
 * await.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Galvinia.Util.Interfaces
{
    public interface IPreStartOperation
    {
        Task RunPreStartOperationsAsync(CancellationToken cancellationToken);
    }
}
