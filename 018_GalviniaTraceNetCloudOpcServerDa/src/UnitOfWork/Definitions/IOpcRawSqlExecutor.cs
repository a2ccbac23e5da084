/*
 * Runs a raw SQL command with parameters; NotNull only informs nullable analysis and adds no
 * runtime check.
 */
using System.Diagnostics.CodeAnalysis;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions
{
	public interface IOpcRawSqlExecutor
	{
		void ExecuteSqlRaw([NotNull] string sql, [NotNull] params object[] parameters);
	}
}
