/*
 * Repository for DeviceSettingEF entities. It only forwards the IEfContextProvider to
 * QueryableRepositoryBase<DeviceSettingEF> and adds no members of its own.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
    public class DeviceSettingRepositoryEF : QueryableRepositoryBase<DeviceSettingEF>, IDeviceSettingRepositoryEF
    {
        public DeviceSettingRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
        {
        }
    }
}
