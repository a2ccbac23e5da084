/*
 * Pairs one EFContext with one TransactionScope so that a unit of work's changes are saved and
 * committed together. Commit or CommitAsync saves the context and then marks the scope complete.
 * The actual commit or rollback happens when Dispose disposes the scope, after which the context
 * is disposed as well. A unit disposed without a commit rolls back what its context saved.
 */
using System;
using System.Threading.Tasks;
using System.Transactions;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork
{
    public class EfUnitOfWork : IEfUnitOfWork
    {
        private readonly ILogHelper _logHelper;
        private readonly TransactionScope _transaction;

        /// <summary>
        /// Takes ownership of both the scope and the context, which only Dispose releases. The
        /// constructor is internal, so only code in this assembly, such as
        /// EfUnitOfWorkFactoryAndEfContextProvider, can create a unit.
        /// </summary>
        internal EfUnitOfWork(
          ILogHelper logHelper,
          TransactionScope transaction,
          EFContext context)
        {
            _logHelper = logHelper;
            _transaction = transaction;
            CurrentContext = context;
            _logHelper.LogTrace("EfUnitOfWork instantiated.");
        }

        /// <summary>
        /// SaveChanges runs before Complete: if saving throws, the scope is never completed, and
        /// disposing it rolls the transaction back.
        /// </summary>
        public void Commit()
        {
            _logHelper.LogTrace("Commit method called. Saving changes...");
            CurrentContext.SaveChanges();
            _logHelper.LogTrace("Changes saved. Completing transaction...");
            _transaction.Complete();
            _logHelper.LogTrace("Transaction completed.");
        }

        /// <summary>
        /// The ambient transaction survives the await only because the scope was created with async
        /// flow enabled.
        /// </summary>
        public async Task CommitAsync()
        {
            _logHelper.LogTrace("CommitAsync method called. Saving changes asynchronously...");
            await CurrentContext.SaveChangesAsync();
            _logHelper.LogTrace("Changes saved asynchronously. Completing transaction...");
            _transaction.Complete();
            _logHelper.LogTrace("Transaction completed.");
        }

        public EFContext CurrentContext { get; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            _logHelper.LogTrace("Dispose method called.");
            Dispose(true);
            GC.SuppressFinalize(this);
            _logHelper.LogTrace("Dispose method completed.");
        }

        /// <summary>
        /// Safe to call more than once. Errors while disposing the context are logged and not
        /// thrown, while a failed or in-doubt commit is logged and rethrown from the using block.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                _logHelper.LogTrace("Dispose method skipped; already disposed.");
                return;
            }

            // Set before any disposal work so that a rethrown failure below cannot lead to a
            // second attempt on a later call.
            IsDisposed = true;
            if (disposing)
            {
                try
                {
                    _logHelper.LogTrace("Disposing of transaction and context...");
                    _transaction?.Dispose();

                    _logHelper.LogTrace("Transaction disposed.");
                    try
                    {
                        // Reached only if disposing the transaction did not throw, so the
                        // transaction's outcome is settled before the context is released.
                        CurrentContext?.Dispose();
                        _logHelper.LogTrace("DbContext disposed.");
                    }
                    catch (Exception e)
                    {
                        _logHelper.LogException("An error occurred while disposing the DbContext.", e);
                    }
                }
                catch (TransactionInDoubtException tde)
                {
                    _logHelper.LogException("Transaction in doubt during dispose.", tde);
                    throw;
                }
                catch (Exception ex)
                {
                    _logHelper.LogException("An error occurred during transaction dispose.", ex);
                    throw;
                }
            }
            IsDisposed = true;
        }
    }
}
