/*
 * Records OPC alarm events. Every valid event is appended to the alarm history, and the single
 * current row for its device, alarm type and device index is inserted or refreshed. ProcessEvent
 * runs this sequence under a named AutoMutex. It writes both changes with one SaveChanges call on
 * the context of the active unit of work, so a unit of work must exist before ProcessEvent is
 * called.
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
    public class AlarmEventRepository : IAlarmEventRepository
    {
        private readonly ILogHelper _logHelper;
        /// <summary>
        /// The context is resolved on each use, and CurrentContext throws InvalidOperationException
        /// when no unit of work is active.
        /// </summary>
        private readonly IOpcContextProvider _contextProvider;

        public AlarmEventRepository(ILogHelper logHelper, IOpcContextProvider contextProviderProvider)
        {
            _logHelper = logHelper;
            _contextProvider = contextProviderProvider;
        }

        public void ProcessEvent(IOpcAlarmEvent alarmEvent)
        {
            // A null event, or one with no Source, is logged at trace level and dropped without
            // touching the database.
            if (string.IsNullOrEmpty(alarmEvent?.Source))
            {
                _logHelper.LogTrace($"Skipping invalid alarm event: {Environment.NewLine}{Newtonsoft.Json.JsonConvert.SerializeObject(alarmEvent)}");
                return;
            }

            // The using declaration keeps the mutex until the method returns, so the history
            // insert, the lookup and SaveChanges all run while it exists.
            using var locker = new AutoMutex($"OPC{alarmEvent.DeviceId}{alarmEvent.AlarmTypeId}{alarmEvent.DeviceIndex}");

            // History is added before the timestamp comparison, so even an event older than the
            // current row is still recorded there.
            AppendHistory(alarmEvent);

            var existing = Fetch(alarmEvent.DeviceId, alarmEvent.AlarmTypeId, alarmEvent.DeviceIndex);
            if (existing == null)
            {
                InsertNewAlarmEvent(alarmEvent);
            }
            else
            {
                UpdateExistingAlarmEvent(existing, alarmEvent);
            }

            _contextProvider.CurrentContext.SaveChanges();
        }

        private void AppendHistory(IOpcAlarmEvent alarmEvent)
        {
            var alarmEventHistory = AlarmEventHistory.FromIOpcAlarmEvent(alarmEvent);
            _contextProvider.CurrentContext.AlarmEventHistorian.Add(alarmEventHistory);
        }

        private CurrentAlarmEvent Fetch(Guid deviceId, byte alarmTypeId, byte deviceIndex)
        {
            // SingleOrDefault returns null when no row matches, which leads to an insert, and
            // throws if two rows share the same key.
            return _contextProvider.CurrentContext.CurrentAlarmEvents.SingleOrDefault(reading => reading.DeviceId == deviceId && reading.AlarmTypeId == alarmTypeId && reading.DeviceIndex == deviceIndex);
        }

        private void InsertNewAlarmEvent(IOpcAlarmEvent newAlarmEvent)
        {
            var newDbAlarmEvent = CurrentAlarmEvent.FromIOpcAlarmEvent(newAlarmEvent);
            _contextProvider.CurrentContext.CurrentAlarmEvents.Add(newDbAlarmEvent);
        }

        private void UpdateExistingAlarmEvent(CurrentAlarmEvent existing, IOpcAlarmEvent newValue)
        {
            // Timestamps are stored as strings and parsed on every comparison. An incoming
            // timestamp that is equal or older leaves the current row as it is, so a replayed
            // event changes nothing here. DateTime.Parse throws FormatException on a string it
            // cannot read.
            if (DateTime.Parse(existing.EventTimestamp) >= DateTime.Parse(newValue.EventTimestamp))
            {
                return;
            }

            existing.FullyQualifiedAlarmName = newValue.FullyQualifiedAlarmName;
            existing.Area = newValue.Area;
            existing.Source = newValue.Source;
            existing.CategoryId = newValue.CategoryId;
            existing.CategoryName = newValue.CategoryName;
            existing.Message = newValue.Message;
            existing.Severity = newValue.Severity;
            existing.Condition = newValue.Condition;
            existing.SubCondition = newValue.SubCondition;
            existing.Quality = newValue.Quality;
            existing.Enabled = newValue.Enabled;
            existing.Active = newValue.Active;
            existing.Acknowledged = newValue.Acknowledged;
            existing.EventTimestamp = newValue.EventTimestamp;
            existing.AckedBy = newValue.AckedBy;
            existing.AckTimestamp = newValue.AckTimestamp;
            existing.AckComment = newValue.AckComment;

            _contextProvider.CurrentContext.Entry(existing).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
        }
    }
}
