/*
 * Serves GenesisPanelEF entities through the base class's GetAll and FindBy, which build
 * no-tracking queries on the provider's current context.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

public class GenesisPanelRepositoryEF : QueryableRepositoryBase<GenesisPanelEF>, IGenesisPanelRepositoryEF
{
	public GenesisPanelRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
	}
}
