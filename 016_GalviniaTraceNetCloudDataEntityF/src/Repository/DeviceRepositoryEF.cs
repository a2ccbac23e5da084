/*
 * Repository for DeviceEF entities. It only forwards the IEfContextProvider to
 * QueryableRepositoryBase<DeviceEF> and adds no members of its own.
 */
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
    public class DeviceRepositoryEF : QueryableRepositoryBase<DeviceEF>, IDeviceRepositoryEF
    {
        public DeviceRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
        {
        }
    }
}
