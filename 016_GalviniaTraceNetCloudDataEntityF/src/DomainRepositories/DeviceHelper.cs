using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using ServiceStack;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using Galvinia.TraceNetCloud.Domain.Entities;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    /// <summary>
    /// Static helpers that build or change device, setting, firmware-progress and status rows on
    /// the caller's context. Only TerminateDevice saves; for the other write helpers the caller
    /// must call SaveChanges.
    /// </summary>
    public class DeviceHelper
    {
        public static DeviceEF AddDevice(Guid deviceId, string externalId, string deviceType)
        {
            var newDevice = new DeviceEF();
            newDevice.DeviceId = deviceId;
            newDevice.ExternalId = externalId.ToLower();
            newDevice.DeviceType = deviceType;
            // The serial number is the first 8 characters of the external id as passed in, before
            // lowercasing; a shorter id is left-padded with zeros to 8, as BridgeSerialNumber does.
            // A null or empty id is copied through unchanged.
            newDevice.SerialNumber = externalId.IsNullOrEmpty() ? externalId : externalId.Substring(0, Math.Min(externalId.Length, 8)).PadLeft(8, '0');
            newDevice.StartDate = DateTimeOffset.UtcNow;
            
            return newDevice;
        }

        /// <summary>
        /// gets the set of device settings for the specified devices.
        /// </summary>
        /// <param name="deviceIds">device ids for which the settings will be loaded</param>
        /// <returns>the set of device settings</returns>
        public static List<DeviceSettingEF> GetDeviceSettings(
            IEfContextProvider contextProvider, List<Guid> deviceIds)
        {
            // Only open settings (no EndDate) are loaded, without tracking, so the rows returned
            // are read-only snapshots.
            var retDeviceSettings = contextProvider.CurrentContext.DeviceSetting.AsNoTracking()
                .Where(s => deviceIds.Contains(s.DeviceId) && !s.EndDate.HasValue)
                .Select(i => i).ToList();
            return RemoveDuplicateSettings(retDeviceSettings);
        }

        /// <summary>
        /// given a list of settings, remove duplicate settings and only pick
        /// the most recent setting added by the device.  It is possible that the
        /// device may have sent duplicate settings, so we only pick the latest setting.
        /// This way the portal is able to show only one setting per device setting property.
        /// </summary>
        /// <param name="settings">the original set of settings as received from the device</param>
        /// <returns>the trimmed set of settings</returns>
        private static List<DeviceSettingEF> RemoveDuplicateSettings(List<DeviceSettingEF> settings)
        {
            // Null or empty input is returned as is, so a null list stays null.
            if (settings is null || (!settings.Any()))
            {
                return settings;
            }

            // One row is kept per device, setting type and device index: the one with the highest
            // SettingId. For example, SettingIds 10 and 14 for the same device, type and index
            // leave only 14.
            var retSettings = settings.GroupBy(s => new {s.DeviceId, s.SettingType, s.DeviceIndex})
                .Select(g => g.OrderByDescending(s => s.SettingId).First()).ToList();
            return retSettings;
        }

        public static bool TerminateDevice(IEfContextProvider contextProvider, Guid deviceId)
        {
            // Single requires exactly one open row for the device and throws if there are none or
            // several.
            var terminatedDevice = contextProvider.CurrentContext.Device.Single(i => i.DeviceId.Equals(deviceId) && !i.EndDate.HasValue);
            terminatedDevice.EndDate = DateTimeOffset.UtcNow;
            contextProvider.CurrentContext.Entry(terminatedDevice).State = EntityState.Modified;

            // All open settings of the device are ended with it, so none stay active for a retired
            // device.
            if (contextProvider.CurrentContext.DeviceSetting.Any(s => s.DeviceId.Equals(deviceId) && s.EndDate == null))
            {
                foreach (var entity in contextProvider.CurrentContext.DeviceSetting.Where(s => s.DeviceId.Equals(deviceId) && s.EndDate == null).ToList())
                {
                    entity.EndDate = DateTimeOffset.UtcNow;
                    contextProvider.CurrentContext.Entry(entity).State = EntityState.Modified;
                }
            }

            // A single SaveChanges commits the device end date and the setting end dates together.
            contextProvider.CurrentContext.SaveChanges();
            
            // Always true once reached; a missing device surfaces as an exception from Single.
            return true;
        }
		        
		/// <summary>
        /// Updates the device setting
        /// </summary>
        public static void UpdateDeviceSetting(IEfContextProvider contextProvider, Guid deviceId, DeviceSettingEF existingSetting, string settingType, string currentValue, string requestedValue, string unit, byte deviceIndex)
        {     
            // This timestamp is used for the old setting's EndDate; the new row takes its own
            // UtcNow for StartDate.
            var now = DateTimeOffset.UtcNow;

            // The old row is closed only when its type and index match the new one. Otherwise it
            // stays open and the new row is added beside it.
            if (existingSetting is not null && existingSetting.SettingType == settingType && existingSetting.DeviceIndex == deviceIndex)
            {
                //set it's end date
                existingSetting.EndDate = now;
                contextProvider.CurrentContext.Entry(existingSetting).State = EntityState.Modified;
            }

            //add the new setting
            var newSetting = new DeviceSettingEF
            {
                DeviceId = deviceId,
                SettingType = settingType,
                StartDate = DateTimeOffset.UtcNow,
                CurrentValue = currentValue,
                RequestedValue = requestedValue,
                SettingUnit = unit,
                DeviceIndex = deviceIndex
            };

            //now add the new setting
            contextProvider.CurrentContext.DeviceSetting.Add(newSetting);

        }
		
        /// <summary>
        /// The new setting starts open. Its CurrentValue is taken from oldValue and its
        /// RequestedValue from currentValue, with an empty unit and no device index.
        /// </summary>
        public static void CreateNameSetting(IEfContextProvider contextProvider, Guid deviceId, string settingType, string currentValue, string oldValue)
        {
            //add the new setting
            var newSetting = new DeviceSettingEF
            {
                DeviceId = deviceId,
                SettingType = settingType,
                StartDate = DateTimeOffset.UtcNow,
                CurrentValue = oldValue,
                RequestedValue = currentValue,
                SettingUnit = string.Empty,
            };

            //now add the new setting
            contextProvider.CurrentContext.DeviceSetting.Add(newSetting);
        }

		/// <summary>
        /// Updates the firmware progress status
        /// </summary>
        public static void UpdateFirmwareProgressStatus(IEfContextProvider contextProvider, Guid deviceId, FirmwareUpdateProgress firmwareUpdateProgress)
        {
            // add the new one
            var newStatus = new FirmwareUpdateProgressEF
            {
                DeviceId = deviceId,
                VersionNumber = firmwareUpdateProgress.VersionNumber,
                Progress = firmwareUpdateProgress.Progress,
                UpdateStartedDate = firmwareUpdateProgress.UpdateStartedDate,
                Status = firmwareUpdateProgress.Status,
                UpdateCompletedDate = firmwareUpdateProgress.UpdateCompletedDate
            };

            // Each progress report is appended as a new row; earlier rows for the device are left
            // untouched.
            contextProvider.CurrentContext.FirmwareUpdateProgress.Add(newStatus);
        }

		/// <summary>
        /// Adds a device status
        /// </summary>
        public static void AddDeviceStatus(IEfContextProvider contextProvider, Guid deviceId, string externalId, string statusType, string value,
            DateTimeOffset statusDate)
        {
            // All values go in as SqlParameters, so none are spliced into the SQL text. The
            // external id is lowercased to match the form AddDevice stores.
            var parameters = new object[]
            {
                new SqlParameter("@DeviceId", deviceId), new SqlParameter("@ExternalId", externalId.ToLower()), new SqlParameter("@StatusType", statusType),
                new SqlParameter("@Value", value),  new SqlParameter("@StatusDate", statusDate)
            };

            var sqlCommand = @"insert into dbo.DeviceStatus(DeviceId, ExternalId, StatusType, Value, StatusDate) 
                                values(@DeviceId, @ExternalId, @StatusType, @Value, @StatusDate)";

            // This runs at once, outside the context's change tracking and independent of a later
            // SaveChanges.
            contextProvider.CurrentContext.Database.ExecuteSqlRaw(sqlCommand, parameters);
        }
    }
}
