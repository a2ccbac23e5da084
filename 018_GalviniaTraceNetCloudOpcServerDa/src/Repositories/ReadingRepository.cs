/*
 * Keeps OPC readings. Each valid reading is appended to the reading history. The current row for
 * its device, reading type and device index is inserted, or overwritten when the reading is newer.
 * All of these changes reach the database through one SaveChanges call on the active unit of
 * work's context.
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
    internal class ReadingRepository : IReadingRepository
    {
        private readonly ILogHelper _logHelper;
        private readonly IOpcContextProvider _contextProvider;

        public ReadingRepository(ILogHelper logHelper, IOpcContextProvider contextProvider)
        {
            _logHelper = logHelper;
            _contextProvider = contextProvider;
        }

        public void ProcessEvent(IOpcReading readingEvent)
        {
            // Reading events that are null or have no tag name are serialized to the trace log and
            // skipped.
            if (string.IsNullOrEmpty(readingEvent?.TagName))
            {
                _logHelper.LogTrace($"Skipping invalid reading event: {Environment.NewLine}{Newtonsoft.Json.JsonConvert.SerializeObject(readingEvent)}");
                return;
            }

            // The mutex name is the tag name with an OPC prefix, and the using declaration keeps
            // the mutex until after SaveChanges.
            using var locker = new AutoMutex("OPC" + readingEvent.TagName);
            
            AppendHistory(readingEvent);

            // The lookup key is device, reading type and device index. SingleOrDefault yields null
            // for a first reading and throws when the key matches more than one row.
            var existing = Fetch(readingEvent.DeviceId, readingEvent.ReadingTypeId, readingEvent.DeviceIndex);
            if (existing == null)
            {
                InsertNewReading(readingEvent);
            }
            else
            {
                UpdateExistingReading(existing, readingEvent);
            }

            _contextProvider.CurrentContext.SaveChanges();
        }

        private void AppendHistory(IOpcReading readingEvent)
        {
            var readingHistory = ReadingHistory.FromIOpcReading(readingEvent);
            _contextProvider.CurrentContext.ReadingHistorian.Add(readingHistory);
        }

        private CurrentReading Fetch(Guid deviceId, byte readingTypeId, byte deviceIndex)
        {
            return _contextProvider.CurrentContext.CurrentReadings.SingleOrDefault(reading => reading.DeviceId == deviceId && reading.ReadingTypeId == readingTypeId && reading.DeviceIndex == deviceIndex);
        }

        private void InsertNewReading(IOpcReading newReading)
        {
            var newDbReading = CurrentReading.FromIOpcReading(newReading);
            _contextProvider.CurrentContext.CurrentReadings.Add(newDbReading);
        }

        private void UpdateExistingReading(CurrentReading existing, IOpcReading newValue)
        {
            // When both timestamps parse, an incoming reading with the same or an earlier time is
            // ignored for the current row, although it was already added to history.
            if (DateTime.Parse(existing.Timestamp) >= DateTime.Parse(newValue.Timestamp))
            {
                return;
            }

            existing.Value = newValue.Value;
            existing.Units = newValue.Units;
            // Only value, units and timestamp are copied; the key columns of the current row never
            // change.
            existing.Timestamp = newValue.Timestamp;

            _contextProvider.CurrentContext.Entry(existing).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
        }
    }
}
