/*
 * Repository for CircuitEF entities. It only forwards the IEfContextProvider to
 * QueryableRepositoryBase<CircuitEF> and adds no members of its own.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
    public class CircuitRepositoryEF : QueryableRepositoryBase<CircuitEF>, ICircuitRepositoryEF
    {
        public CircuitRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
        {
        }
    }
}
