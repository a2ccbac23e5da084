/*
 * Runs raw SQL text with its parameter values; both arguments are annotated as non-null.
 */
using Microsoft.EntityFrameworkCore;
using System.Diagnostics.CodeAnalysis;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions
{
    public interface IEfRawSqlExecutor
    {
        void ExecuteSqlRaw([NotNull] string sql, [NotNull] params object[] parameters);
    }
}
