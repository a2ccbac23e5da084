/*
 * Turns raw alarm rows, whose state, type and controller type arrive as strings, into a two-level
 * concurrent dictionary. The outer key is the alarm type name and the inner key is the device
 * index. GetCircuitAlarmDictionary passes each row to AddAlarmStateToDictionary. That method
 * parses the strings, works out the alarm action and hands the built Alarm to
 * AddOrUpdateCircuitAlarm, so each type and index slot holds only the latest alarm by EventDate.
 * Rows with an unparsable state or type are skipped, while an unparsable controller type throws
 * and stops the whole build.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Helpers
{
    internal static class CircuitAlarmHelper
    {
        public class AlarmDto
        {
            public string AlarmState { get; set; }
            public string AlarmType { get; set; }
            public Guid CircuitId { get; set; }
            public byte DeviceIndex { get; set; }
            public DateTimeOffset EventDate { get; set; }
            public string ControllerType { get; set; }
        }

        /// <summary>
        /// The input is enumerated once into a list before processing, and an empty input gives an
        /// empty dictionary.
        /// </summary>
        internal static ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> GetCircuitAlarmDictionary(IEnumerable<AlarmDto> data)
        {
            var alarmsDict = new ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>>();

            data.ToList().ForEach(a =>
            {
                AddAlarmStateToDictionary(a, alarmsDict);
            });

            return alarmsDict;
        }

        internal static void AddAlarmStateToDictionary(AlarmDto alarm, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDict)
        {
            // If either parse fails, the row is dropped silently before the controller type is
            // ever checked.
            if (!Enum.TryParse(alarm.AlarmState, out EmbryxAlarmState returnedAlarmState))
            {
                return;
            }

            if (!Enum.TryParse(alarm.AlarmType, out EmbryxAlarmType returnedAlarmType))
            {
                return;
            }

            var newAlarm = new Alarm
            {
                DeviceId = alarm.CircuitId,
                DeviceIndex = alarm.DeviceIndex,
                State = returnedAlarmState,
                Type = returnedAlarmType,
                EventDate = alarm.EventDate,
                AlarmAction = GetAlarmAction(alarm.ControllerType)
            };

            AddOrUpdateCircuitAlarm(alarmsDict, newAlarm);
        }

        private static void AddOrUpdateCircuitAlarm(
            ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDict,
            Alarm newAlarm)
        {
            // Creates the inner per-index dictionary the first time a type appears, so the indexer
            // below always finds it; an existing inner dictionary is kept as it is.
            alarmsDict.AddOrUpdate(
                newAlarm.Type.ToString(),
                index => new ConcurrentDictionary<byte, Alarm>(),
                (index, indexedAlarms) => indexedAlarms ?? new ConcurrentDictionary<byte, Alarm>());

            // Keeps the alarm with the later EventDate per device index, and on equal dates the
            // stored alarm stays. For example, a stored 10:00 alarm and a new 09:00 alarm keep
            // 10:00.
            alarmsDict[newAlarm.Type.ToString()].AddOrUpdate(
                newAlarm.DeviceIndex,
                _ => newAlarm,
                (index, currentAlarm) => newAlarm.EventDate > currentAlarm.EventDate ? newAlarm : currentAlarm);
        }

        private static AlarmAction GetAlarmAction(object controllerType)
        {
            if (!Enum.TryParse(controllerType?.ToString(), out DeviceType deviceType))
            {
                throw new NotImplementedException($"{controllerType} is not a valid device type");
            }

            // Device types whose bits all lie within CurrentSignControllers map to
            // HumanIntervention, and every other parsed type maps to ExcessTemperature.
            return !DeviceType.CurrentSignControllers.HasFlag(deviceType)
                ? AlarmAction.ExcessTemperature
                : AlarmAction.HumanIntervention;
        }
    }
}
