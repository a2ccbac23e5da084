using System;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Core.Interface
{
    /// <summary>
    /// Defines the HasChanges flag, the AddCommand queue and SaveChanges/SaveChangesAsync, which
    /// both take canResetCommandQueueAfterCommit defaulting to true. Queued commands hang off a
    /// save, so a command added after the last save call has no save of its own to run it. Passing
    /// false asks for the queue to be kept after that commit. The interface inherits IDisposable,
    /// so the owner of an instance is responsible for disposing it.
    /// </summary>
    public interface IContext : IDisposable
    {
        /// <summary>
        /// Indicates if the ef context has <strong>any</strong> outstanding changes to commit.
        /// </summary>
        bool HasChanges { get; }

        /// <summary>
        /// Adds a command to a queue to be executed after the <see cref="IContext"/>'s <strong>SaveChanges</strong> or <strong>SaveChangesAsync</strong> method has been called.
        /// Typically used for publishing <see cref="IDomainEvent"/>s
        /// </summary>
        /// <param name="func">A delegate of type Func&lt;Task&gt; to add to queue.</param>     
        void AddCommand(Func<Task> func);

        /// <summary>
        /// Saves all outstanding changes to the underlying data store.
        /// </summary>
        /// <remarks>
        /// NOTE: For async, use the <see cref="IContext.SaveChangesAsync"/> instead.
        /// </remarks>
        /// <param name="canResetCommandQueueAfterCommit">Advanced option to indicate to reset the command queue.</param>
        /// <returns></returns>
        int SaveChanges(bool canResetCommandQueueAfterCommit = true);

        /// <summary>
        /// Async method to save changes to the database. 
        /// </summary>
        /// <remarks>
        /// See: <a href="https://msdn.microsoft.com/en-us/library/system.data.entity.dbcontext.savechangesasync.aspx">DbContext.SaveChangesAsync</a>
        /// Executes all the <see cref="AddCommand"/> just before and after the DbContext.SaveChangesAsync is executed.
        /// </remarks>
        /// <param name="canResetCommandQueueAfterCommit">Advanced option to indicate to reset the command queue.</param>
        /// <returns>see <a href="https://msdn.microsoft.com/en-us/library/system.data.entity.dbcontext.savechangesasync.aspx">DbContext.SaveChangesAsync</a></returns>
        Task<int> SaveChangesAsync(bool canResetCommandQueueAfterCommit = true);
    }
}
