/*
 * Repository for AlarmEF entities. It only forwards the IEfContextProvider to
 * QueryableRepositoryBase<AlarmEF> and adds no members of its own.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
    public class AlarmRepositoryEF : QueryableRepositoryBase<AlarmEF>, IAlarmRepositoryEF
    {
        public AlarmRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
        {
        }
    }
}
