/*
 * Queries LocationEF through the inherited no-tracking GetAll and FindBy; the constructor only
 * forwards the context provider to the base.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

public class LocationRepositoryEF : QueryableRepositoryBase<LocationEF>, ILocationRepositoryEF
{
	public LocationRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
	}
}
