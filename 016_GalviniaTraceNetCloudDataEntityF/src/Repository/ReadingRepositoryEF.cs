/*
 * Queries ReadingHistoryEF through the inherited GetAll and FindBy, which apply no change
 * tracking; the class adds no logic and is excluded from code coverage.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using System.Diagnostics.CodeAnalysis;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
	[ExcludeFromCodeCoverage]
	public class ReadingRepositoryEF : QueryableRepositoryBase<ReadingHistoryEF>, IReadingRepositoryEF
	{
		public ReadingRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
		{
		}
	}
}
