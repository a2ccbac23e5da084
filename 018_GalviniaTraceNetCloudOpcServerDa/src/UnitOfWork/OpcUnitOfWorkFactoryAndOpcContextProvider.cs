/*
 * Owns at most one open unit of work at a time. Create builds a transaction scope and a context,
 * CurrentContext and ExecuteSqlRaw expose that context to the repositories, and Release disposes
 * the unit and clears it. Reading CurrentContext before Create, or after the unit is disposed,
 * throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Transactions;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork
{
    public class OpcUnitOfWorkFactoryAndOpcContextProvider : IOpcContextProvider, IOpcRawSqlExecutor, IUnitOfWorkFactory
    {
        private readonly IOpcContextFactory _opcContextFactory;
        private IOpcUnitOfWork _unitOfWork;

        public OpcContext CurrentContext
        {
            get
            {
                if (!ActiveUnitOfWorkExists)
                {
                    throw new InvalidOperationException("No unit of work exists!");
                }

                return _unitOfWork.CurrentContext;
            }
        }

        public void ExecuteSqlRaw([NotNull] string sql, [NotNull] params object[] parameters)
        {
            CurrentContext.Database.ExecuteSqlRaw(sql, parameters);
        }

        public OpcUnitOfWorkFactoryAndOpcContextProvider(IOpcContextFactory opcContextFactory)
        {
            _opcContextFactory = opcContextFactory;
        }

        public IUnitOfWork Create()
        {
            // Nesting is refused. A unit that has already been disposed no longer counts as
            // active, so Create can start a new one without Release.
            if (ActiveUnitOfWorkExists)
            {
                throw new Exception("Unit of Work has already been created - nested Units of Work are not supported");
            }

            var transactionScope = CreateTransactionScope();
            var context = _opcContextFactory.GetContext();

            _unitOfWork = new OpcUnitOfWork(transactionScope, context);

            return _unitOfWork;
        }

        public void Release()
        {
            _unitOfWork?.Dispose();
            _unitOfWork = null;
        }

        /// <summary>
        /// A null unit gives true from the ?? and so false overall; a unit that exists and is not
        /// disposed gives true.
        /// </summary>
        private bool ActiveUnitOfWorkExists => !(_unitOfWork?.IsDisposed ?? true);

        private static TransactionScope CreateTransactionScope()
        {
            TransactionOptions transactionOptions = new()
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout,
            };

            // Required joins an ambient transaction if one exists, and the timeout is the
            // configured maximum. Async flow lets the scope stay ambient across the await in
            // CommitAsync.
            return new TransactionScope(TransactionScopeOption.Required, transactionOptions, TransactionScopeAsyncFlowOption.Enabled);
        }
    }
}
