/*
 * Acts both as the unit-of-work factory and as the source of the current EFContext for
 * repositories and raw SQL. Create opens a TransactionScope, gets a new context from
 * IEfContextFactory and keeps the resulting EfUnitOfWork. CurrentContext and ExecuteSqlRaw then
 * use that unit's context until the unit is disposed. Each instance allows only one live unit at a
 * time, so Create must follow disposal of the previous unit.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Transactions;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork
{
    public class EfUnitOfWorkFactoryAndEfContextProvider : IEfContextProvider, IEfRawSqlExecutor, IUnitOfWorkFactory
    {
        private readonly ILogHelper _logHelper;
        private readonly IEfContextFactory _efContextFactory;
        private IEfUnitOfWork _unitOfWork;

        public EFContext CurrentContext
        {
            get
            {
                _logHelper.LogTrace("Accessing CurrentContext property.");
                if (!ActiveUnitOfWorkExists)
                {
                    _logHelper.LogTrace("No active UnitOfWork found, throwing InvalidOperationException.");
                    throw new InvalidOperationException("No unit of work exists!");
                }
                _logHelper.LogTrace("Returning CurrentContext from active UnitOfWork.");
                return _unitOfWork.CurrentContext;
            }
        }

        /// <summary>
        /// Runs through CurrentContext, so it throws when no unit of work is active and otherwise
        /// executes inside that unit's transaction.
        /// </summary>
        public void ExecuteSqlRaw([System.Diagnostics.CodeAnalysis.NotNull] string sql, [System.Diagnostics.CodeAnalysis.NotNull] params object[] parameters)
        {
            CurrentContext.Database.ExecuteSqlRaw(sql, parameters);
        }

        public EfUnitOfWorkFactoryAndEfContextProvider(ILogHelper logHelper, IEfContextFactory efContextFactory)
        {
            _logHelper = logHelper;
            _efContextFactory = efContextFactory;
            _logHelper.LogTrace("EfUnitOfWorkFactoryAndEfContextProvider instantiated.");
        }

        public IUnitOfWork Create()
        {
            _logHelper.LogTrace("Create method called.");

            if (ActiveUnitOfWorkExists)
            {
                _logHelper.LogTrace("Active UnitOfWork exists, throwing exception.");
                throw new Exception("Unit of Work has already been created - nested Units of Work are not supported");
            }
            _logHelper.LogTrace("Creating TransactionScope.");
            var transaction = CreateTransactionScope(_logHelper);

            _logHelper.LogTrace("Fetching EFContext from factory.");
            var dbContext = _efContextFactory.GetContext();

            _logHelper.LogTrace("Creating EfUnitOfWork.");
            _unitOfWork = new EfUnitOfWork(_logHelper, transaction, dbContext);

            _logHelper.LogTrace("UnitOfWork created successfully.");
            return _unitOfWork;
        }
        /// <summary>
        /// A disposed unit counts as absent, so Create succeeds again after Dispose, even though
        /// the stale reference stays until it is replaced.
        /// </summary>
        private bool ActiveUnitOfWorkExists => _unitOfWork is not null && !_unitOfWork.IsDisposed;
        private static TransactionScope CreateTransactionScope(ILogHelper logHelper)
        {
            logHelper.LogTrace("Creating TransactionScope with ReadCommitted isolation level.");

            // ReadCommitted replaces the TransactionScope default of Serializable. The timeout is
            // the machine-wide maximum, so long units are not aborted early.
            var transactionOptions = new TransactionOptions
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout
            };

            logHelper.LogTrace("TransactionScope created.");
            // Required joins an existing ambient transaction if there is one, and async flow lets
            // the scope follow awaits such as the one in CommitAsync.
            return new TransactionScope(
                TransactionScopeOption.Required,
                transactionOptions,
                TransactionScopeAsyncFlowOption.Enabled);
        }
    }
}
