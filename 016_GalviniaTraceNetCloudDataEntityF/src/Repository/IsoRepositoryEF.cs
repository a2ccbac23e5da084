/*
 * Gives IsoEF entities the shared query repository behavior; all querying lives in
 * QueryableRepositoryBase, with no overrides here.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

public class IsoRepositoryEF : QueryableRepositoryBase<IsoEF>, IIsoRepositoryEF
{
	public IsoRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
	}
}
