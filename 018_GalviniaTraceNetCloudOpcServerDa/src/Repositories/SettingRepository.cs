/*
 * Stores OPC setting changes the same way readings are stored. A history row is added for every
 * valid setting, and there is a single current row per device, setting type and device index. That
 * row is replaced only by a setting with a newer timestamp. Both changes are written by the one
 * SaveChanges call at the end of ProcessEvent.
 */
using System;
using System.Linq;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities;
using Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;
using Galvinia.TraceNetCloud.OpcServer.Domain.Repositories;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Repositories
{
    internal class SettingRepository : ISettingRepository
    {
        private readonly ILogHelper _logHelper;
        private readonly IOpcContextProvider _contextProvider;

        public SettingRepository(ILogHelper logHelper, IOpcContextProvider contextProvider)
        {
            _logHelper = logHelper;
            _contextProvider = contextProvider;
        }

        public void ProcessEvent(IOpcSetting settingEvent)
        {
            // Null settings and settings with an empty tag name are logged as JSON at trace level
            // and are not saved.
            if (string.IsNullOrEmpty(settingEvent?.TagName))
            {
                _logHelper.LogTrace($"Skipping invalid setting: {Environment.NewLine}{Newtonsoft.Json.JsonConvert.SerializeObject(settingEvent)}");
                return;
            }

            // The mutex name is built from the tag name, and the using declaration releases it
            // only when ProcessEvent returns.
            using var locker = new AutoMutex($"OPC" + settingEvent.TagName);
          
            AppendHistory(settingEvent);

            var existing = Fetch(settingEvent.DeviceId, settingEvent.SettingTypeId, settingEvent.DeviceIndex);
            if (existing == null)
            {
                InsertNewSetting(settingEvent);
            }
            else
            {
                UpdateExistingSetting(existing, settingEvent);
            }

            _contextProvider.CurrentContext.SaveChanges();
        }

        private void AppendHistory(IOpcSetting readingEvent)
        {
            var readingHistory = SettingHistory.FromIOpcSetting(readingEvent);
            _contextProvider.CurrentContext.SettingHistorian.Add(readingHistory);
        }

        /// <summary>
        /// The setting type id is a ushort, unlike the byte type ids used for readings and alarms.
        /// More than one matching row makes SingleOrDefault throw.
        /// </summary>
        private CurrentSetting Fetch(Guid deviceId, ushort settingTypeId, byte deviceIndex)
        {
            return _contextProvider.CurrentContext.CurrentSettings.SingleOrDefault(setting => setting.DeviceId == deviceId && setting.SettingTypeId == settingTypeId && setting.DeviceIndex == deviceIndex);
        }

        private void InsertNewSetting(IOpcSetting newSetting)
        {
            var newDbSetting = CurrentSetting.FromIOpcSetting(newSetting);
            _contextProvider.CurrentContext.CurrentSettings.Add(newDbSetting);
        }

        private void UpdateExistingSetting(CurrentSetting existing, IOpcSetting newValue)
        {
            // An incoming timestamp equal to or earlier than the stored one leaves the current row
            // unchanged. A string that DateTime.Parse cannot read throws FormatException, and
            // SaveChanges is then never reached.
            if (DateTime.Parse(existing.Timestamp) >= DateTime.Parse(newValue.Timestamp))
            {
                return;
            }

            existing.Value = newValue.Value;
            existing.Units = newValue.Units;
            existing.Timestamp = newValue.Timestamp;

            _contextProvider.CurrentContext.Entry(existing).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
        }
    }
}
