/*
 * Exposes PanelEF through QueryableRepositoryBase, so its GetAll and FindBy return no-tracking
 * queries that run against the current context.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

public class PanelRepositoryEF : QueryableRepositoryBase<PanelEF>, IPanelRepositoryEF
{
	public PanelRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
	}
}
