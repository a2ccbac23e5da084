/*
 * Stores firmware files, which can be fetched by Guid, file name or version string, and records
 * update progress per device. It is not built on the generic domain repository.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IFirmwareInfoRepository
{
    void Insert(FirmwareInfo firmwareInfo);

    FirmwareInfo GetById(Guid firmwareInfoId);

    FirmwareInfo GetByName(string filename);

    FirmwareInfo GetByVersion(string version);

    /// <summary>
    /// Progress can be inserted through an external id or a device Guid, but
    /// UpdateFirmwareUpdateProgress accepts only the Guid.
    /// </summary>
    void InsertFirmwareUpdateProgress(string externalId, FirmwareUpdateProgress firmwareUpdateProgress);

    void InsertFirmwareUpdateProgress(Guid deviceId, FirmwareUpdateProgress firmwareUpdateProgress);

    void UpdateFirmwareUpdateProgress(Guid deviceId, FirmwareUpdateProgress firmwareUpdateProgress);

    bool Delete(Guid firmwareInfoId);
}
