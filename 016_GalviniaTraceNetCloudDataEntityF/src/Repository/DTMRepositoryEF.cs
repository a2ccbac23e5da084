/*
 * Repository for DTMEF entities. It only forwards the IEfContextProvider to
 * QueryableRepositoryBase<DTMEF> and adds no members of its own.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
    public class DTMRepositoryEF : QueryableRepositoryBase<DTMEF>, IDTMRepositoryEF
    {
        public DTMRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
        {
        }
    }
}
