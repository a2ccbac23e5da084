/*
 * Gives ProcessTagEF the base repository's no-tracking GetAll and FindBy; the only code here is
 * the constructor forwarding the context provider.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

public class ProcessTagRepositoryEF : QueryableRepositoryBase<ProcessTagEF>, IProcessTagRepositoryEF
{
	public ProcessTagRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
	}
}
