/*
 * Repository for ControllerEF entities. It only forwards the IEfContextProvider to
 * QueryableRepositoryBase<ControllerEF> and adds no members of its own.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
    public class ControllerRepositoryEF : QueryableRepositoryBase<ControllerEF>, IControllerRepositoryEF
    {
        public ControllerRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
        {
        }
    }
}
