/*
 * Stores firmware records and per-device firmware update progress through the Entity Framework
 * context the provider returns on each call. Domain FirmwareInfo objects are mapped to and from
 * FirmwareInfoEF rows, and the lookups by id, file name and version all run through one filtered
 * query that takes the first match. Progress inserts first find an active device by external id or
 * device id, then link the new row to firmware found by version number. Every write that reaches
 * the database calls SaveChanges itself, so each method commits its own change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ServiceStack;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Repositories;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class FirmwareInfoRepository: IFirmwareInfoRepository
    {
        private readonly ILogHelper _logHelper;
        private readonly IEfContextProvider _contextProvider;

        public FirmwareInfoRepository(ILogHelper logHelper, IEfContextProvider efContextProvider)
        {            
            _logHelper = logHelper;
            _contextProvider = efContextProvider;
        }

        public void Insert(FirmwareInfo firmwareInfo)
        {
            var context = _contextProvider.CurrentContext;

            var packageTypeEf = new FirmwareInfoEF
            {
                FirmwareInfoId = firmwareInfo.FirmwareInfoId,
                FileName = firmwareInfo.FileName,
                MD5Hash = firmwareInfo.MD5Hash,
                SHA1Hash = firmwareInfo.SHA1Hash,
                Version = firmwareInfo.Version
            };

            context.FirmwareInfo.Add(packageTypeEf);

            // The row is saved at once. A caller cannot batch this insert with other changes in
            // the same context before the commit.
            context.SaveChanges();
        }

        public FirmwareInfo? GetById(Guid firmwareInfoId)
        {
            return GetFirmwareInfo(firmwareInfoId);
        }

        /// <summary>
        /// Any criterion left null, or a name or version left empty, drops out of the filter. For
        /// example, GetByName("a.bin") leaves the id null and the version null, so only FileName is
        /// compared. With every argument at its default, the query returns the first row of the
        /// table. No ordering is applied, so when several rows match, which one is returned is not
        /// fixed.
        /// </summary>
        private FirmwareInfo? GetFirmwareInfo(Guid? firmwareInfoId = default, string? filename = default, string? version = default)
        {
            return _contextProvider.CurrentContext.FirmwareInfo
            .Select(f=>f)
            .Where(f => (!firmwareInfoId.HasValue || f.FirmwareInfoId == firmwareInfoId) &&
                        (filename.IsNullOrEmpty() || f.FileName == filename) &&
                        (version.IsNullOrEmpty() || f.Version == version))
            .Select(i => new FirmwareInfo( 
                firmwareInfoId: i.FirmwareInfoId,
                fileName: i.FileName,
                version: i.Version,
                md5Hash: i.MD5Hash,
                sha1Hash: i.SHA1Hash
            ))
            .FirstOrDefault();
        }

        public FirmwareInfo? GetByName(string filename)
        {
            return GetFirmwareInfo(filename: filename);
        }

        public FirmwareInfo? GetByVersion(string version)
        {
            return GetFirmwareInfo(version: version);
        }

        public bool Delete(Guid firmwareInfoId)
        {
            var context = _contextProvider.CurrentContext;

            //Fetch the entity
            var repoEntity = context.FirmwareInfo.SingleOrDefault(i => i.FirmwareInfoId == firmwareInfoId);

            // Deletion is refused, returning false, when the record does not exist or when any
            // progress row still references this firmware id.
            if (repoEntity == null || context.FirmwareUpdateProgress.Any(o => o.FirmwareInfoId == firmwareInfoId))
            {
                return false;
            }

            context.FirmwareInfo.Remove(repoEntity);

            context.SaveChanges();

            return true;
        }

        public void InsertFirmwareUpdateProgress(string externalId, FirmwareUpdateProgress firmwareUpdateProgress)
        {
            _logHelper.LogTrace();

            var device = FetchDeviceInternal(externalId);

            _logHelper.LogTrace(device);

            if (device is null)
            {
                return;
            }

            _logHelper.LogTrace();

            // The flag is true only when the device type is exactly "Swordfish". For those devices
            // the duplicate check in AddNewFirmwareUpdateProgress is skipped.
            AddNewFirmwareUpdateProgress(device.DeviceId, firmwareUpdateProgress, device!.DeviceType.Equals("Swordfish"));
        }

        private DeviceEF? FetchDeviceInternal(string externalId = "", Guid? deviceId = null)
        {
            // A null external id becomes an empty string, and a non-empty one is lowercased. The
            // query then matches only stored ids equal to that lowercased text.
            externalId = externalId?.ToLower() ?? "";

            var context = _contextProvider.CurrentContext;

            // A non-empty external id takes precedence over deviceId. Only devices with no EndDate
            // are considered, and SingleOrDefault throws if more than one such device matches.
            if (!externalId.Equals(""))
            {
                return context.Device
                .SingleOrDefault(d => d.ExternalId.Equals(externalId) && d.EndDate == null);
            }
            else if (deviceId != null)
            {
                return context.Device
                .SingleOrDefault(d => d.DeviceId.Equals(deviceId!.Value) && d.EndDate == null);
            }
            else
            {
                // With neither identifier given, no device is returned, and both public callers
                // then return without writing.
                return null;
            }
        }

        public void InsertFirmwareUpdateProgress(Guid deviceId, FirmwareUpdateProgress firmwareUpdateProgress)
        {
            _logHelper.LogTrace();

            var device = FetchDeviceInternal(deviceId: deviceId);

            _logHelper.LogTrace(device);

            if (device is null)
            {
                return;
            }

            // This overload passes the caller's deviceId, which equals device.DeviceId because the
            // lookup matched on it.
            AddNewFirmwareUpdateProgress(deviceId, firmwareUpdateProgress, device.DeviceType.Equals("Swordfish"));
        }

        private void AddNewFirmwareUpdateProgress(Guid deviceId, FirmwareUpdateProgress firmwareUpdateProgress, bool isGatewayDevice = false)
        {
            _logHelper.LogTrace();

            var context = _contextProvider.CurrentContext;

            _logHelper.LogTrace(firmwareUpdateProgress);

            // If no firmware record has this version, the progress row is still written, with
            // Guid.Empty as its FirmwareInfoId.
            var firmwareInfo = GetByVersion(firmwareUpdateProgress.VersionNumber);

            _logHelper.LogTrace(firmwareInfo);

            // A row with the same device, version and progress value counts as a duplicate and is
            // not inserted again. This check is made only when the isGatewayDevice flag is false.
            if (!isGatewayDevice && context.FirmwareUpdateProgress.Any(i => i.DeviceId.Equals(deviceId)
                                && i.VersionNumber.Equals(firmwareUpdateProgress.VersionNumber)
                                && i.Progress.Equals(firmwareUpdateProgress.Progress)))
            {
                return;
            }

            var firmwareUpdateEf = new FirmwareUpdateProgressEF
            {
                DeviceId = deviceId,
                FirmwareInfoId = firmwareInfo?.FirmwareInfoId ?? Guid.Empty,
                VersionNumber = firmwareUpdateProgress.VersionNumber,
                Progress = firmwareUpdateProgress.Progress,
                UpdateStartedDate = firmwareUpdateProgress.UpdateDate,
                UpdateCompletedDate = firmwareUpdateProgress.UpdateCompletedDate,
                Status = firmwareUpdateProgress.Status
            };

            _logHelper.LogTrace(firmwareUpdateEf);

            context.FirmwareUpdateProgress.Add(firmwareUpdateEf);

            _logHelper.LogTrace();

            context.SaveChanges();
        }

        public void UpdateFirmwareUpdateProgress(Guid deviceId, FirmwareUpdateProgress firmwareUpdateProgress)
        {
            var context = _contextProvider.CurrentContext;

            //Fetch the entity
            var firmware = context.FirmwareUpdateProgress.FirstOrDefault(f => f.DeviceId.Equals(deviceId)
                                                                    && f.VersionNumber.Equals(firmwareUpdateProgress.VersionNumber)
                                                                    && f.UpdateStartedDate.Equals(firmwareUpdateProgress.UpdateStartedDate)
                                                                    && f.Status == FirmwareUpdateStatus.InProgress);

            // Only an in-progress row whose device, version and start date all match is updated.
            // When none is found, the call does nothing.
            if (firmware is null)
            {
                return;
            }

            // Only the completion date is copied; Status and Progress keep their stored values.
            firmware.UpdateCompletedDate = firmwareUpdateProgress.UpdateCompletedDate;

            // Marking the entry Modified makes SaveChanges write every column of the row, not just
            // the changed date.
            context.Entry(firmware).State = Microsoft.EntityFrameworkCore.EntityState.Modified; //Update the row

            context.SaveChanges();
        }
    }
}
