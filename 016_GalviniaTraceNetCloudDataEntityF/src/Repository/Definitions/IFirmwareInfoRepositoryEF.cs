/*
 * Adds to the FirmwareInfoEF queryable repository a lookup that returns a device's firmware
 * version, which may be null, and its update progress by external id.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions
{
    public interface IFirmwareInfoRepositoryEF : IQueryableRepositoryBase<FirmwareInfoEF>
    {
        public (string? FirmwareVersion, FirmwareUpdateProgress UpdateProgress) GetDeviceFirmwareInformation(string externalId, bool withCompleteFirmware = false);
    }
}
