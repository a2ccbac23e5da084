/*
 * Pairs one OpcContext with one TransactionScope. It commits by saving and then completing the
 * scope, and disposes both together.
 */
using System.Threading.Tasks;
using System.Transactions;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork
{
    public class OpcUnitOfWork : IOpcUnitOfWork
    {
        private readonly TransactionScope _transaction;

        internal OpcUnitOfWork(TransactionScope transaction, OpcContext context)
        {
            CurrentContext = context;
            _transaction = transaction;
        }

        /// <summary>
        /// SaveChanges runs before Complete so that a failing save leaves the scope incomplete, and
        /// disposing an incomplete scope rolls the transaction back.
        /// </summary>
        public void Commit()
        {
            CurrentContext.SaveChanges();
            _transaction.Complete();
        }

        public async Task CommitAsync()
        {
            await CurrentContext.SaveChangesAsync();
            _transaction.Complete();
        }

        public OpcContext CurrentContext { get; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls return at once. The scope is disposed before the context, and IsDisposed
        /// is what the unit-of-work factory checks to decide whether a unit is still active.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                _transaction?.Dispose();
                CurrentContext?.Dispose();
            }

            IsDisposed = true;
        }
    }
}
