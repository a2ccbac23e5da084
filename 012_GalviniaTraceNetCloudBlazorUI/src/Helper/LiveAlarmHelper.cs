/*
 * Keeps live alarm data for a circuit in a two-level concurrent map and turns it into flat Alarm
 * lists for display. The outer key is the alarm type as a string and the inner key is the device
 * index. UpdateCircuitAlarms writes into circuit.Alarms and keeps only the newest event for each
 * type and device. The list methods read a map of the same shape, selected either by a name prefix
 * or by excluding prefixes. The plain variants reduce each type to one alarm through
 * GetHighestAlarmState, while the WithIndex variants return one entry per device.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class LiveAlarmHelper
    {
        /// <summary>
        /// Update the Circuit Alarms using the provided alarm
        /// </summary>
        public static bool UpdateCircuitAlarms(this CircuitDetailView circuit, Alarm newAlarm)
        {
            var dictionary = circuit.Alarms;

            // Makes sure an inner dictionary exists for this type: a missing key gets an empty one
            // and a null value is replaced by an empty one. The indexer lookup that follows relies
            // on this.
            dictionary.AddOrUpdate(
              newAlarm.Type.ToString(),
                index => [],
                (index, indexedAlarms) =>
                {
                    return indexedAlarms ?? [];
                });

            var alarms = dictionary[newAlarm.Type.ToString()];

            bool changeOccurred = false;
            // changeOccurred is set inside the delegates, so it reports whether the stored alarm
            // for this device was added or replaced.
            alarms.AddOrUpdate(
                  newAlarm.DeviceIndex,
                  index =>
                  {
                      changeOccurred = true;
                      return newAlarm;
                  },
                  (index, currentAlarm) =>
                  {
                      // An existing alarm is replaced only by a strictly newer EventDate: with
                      // 10:00 stored, a 10:05 event replaces it and returns true, while an event
                      // at 10:00 or 09:55 keeps the stored one and returns false.
                      changeOccurred = newAlarm.EventDate > currentAlarm.EventDate;
                      if (!changeOccurred) { return currentAlarm; }

                      return newAlarm;
                  });

            return changeOccurred;
        }

        /// <summary>
        /// Returns the Highest Alarm for a given dictionary, based on alarm priority (higher number means higher severity)
        /// </summary>
        /// <param name="circuit">The Circuit being requested</param>
        /// <param name="alarms">Alarm dictionary</param>
        /// <returns></returns>
        public static Alarm GetHighestAlarmState(this CircuitDetailView circuit, ConcurrentDictionary<byte, Alarm> alarms)
        {

            // The default Alarm is returned unchanged when the circuit is null, when its
            // LockoutTagOut value is null, "on" or "true" (case-insensitive), or when
            // IsNotDisabled is false.
            Alarm result = new Alarm();

            // Get the Lockout Tag Out condition
            if (circuit != null && circuit.LockoutTagOut?.Value != null && !("on".Equals(circuit.LockoutTagOut.Value, StringComparison.InvariantCultureIgnoreCase) ||
                    "true".Equals(circuit.LockoutTagOut.Value, StringComparison.InvariantCultureIgnoreCase)))
            {

                // If circuit is disabled, show a Normal State
                if (circuit.IsNotDisabled)
                {
                    // Populate the alarm list with the highest alarms
                    foreach (var (_, alarm) in alarms)
                    {
                        // A strictly greater State is required, so among equal states the first
                        // one enumerated is kept: for states 2, 3, 3 the first alarm with state 3
                        // is returned.
                        if (alarm.State > result.State)
                        {
                            result = alarm;
                        }
                    }
                }
            }

            return result;
        }

        //Loop for all Each Alarms and returns the Highest Alarm for each alarm
        /// <summary>
        /// Returns the Alarms list grouped by Alarm Name and return the Highest Alarm for each alarm
        /// </summary>
        /// <param name="circuit"></param>
        /// <param name="alarmsDictionary"></param>
        /// <returns></returns>
        public static List<Alarm> GetAlarmsListByAlarmName(this CircuitDetailView circuit, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDictionary, string alarmName)
        {
            // An empty map gives an empty list.
            if (alarmsDictionary.Any())
            {
                // Keys are matched by a case-insensitive prefix, so "temp" selects every key that
                // starts with "Temp". A key that parses as EmbryxAlarmType is shown by its
                // description and otherwise as the raw key, and Type falls back to the enum
                // default. GetHighestAlarmState runs three times per key, and each run scans the
                // inner dictionary again.
                List<Alarm> selectedAlarm = alarmsDictionary.Where(alarm => alarm.Key.ToLower().StartsWith(alarmName.ToLower())).
                    Select(alarm => new Alarm
                    {
                        Name = Enum.TryParse(alarm.Key, out EmbryxAlarmType alarmType) ? alarmType.ToDescription() : alarm.Key,
                        State = GetHighestAlarmState(circuit, alarm.Value).State,
                        Type = alarmType,
                        DeviceIndex = GetHighestAlarmState(circuit, alarm.Value).DeviceIndex,
                        AlarmAction = GetHighestAlarmState(circuit, alarm.Value).AlarmAction,
                    }).
                    ToList();

                return selectedAlarm;
            }

            return [];
        }


        /// <summary>
        /// Uses the same prefix filter but returns one Alarm per device entry, copying State,
        /// DeviceIndex and AlarmAction as stored. It does not reduce entries to the highest alarm
        /// and does not check lockout or disabled state.
        /// </summary>
        public static List<Alarm> GetAlarmsListWithIndexByAlarmName(this CircuitDetailView circuit, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDictionary, string alarmName)
        {
            if (alarmsDictionary.Any())
            {
                var selectedAlarm = new List<Alarm>();

                var itemsWithAlarmName = alarmsDictionary.Where(alarm => alarm.Key.ToLower().StartsWith(alarmName.ToLower()));

                foreach (var kv in itemsWithAlarmName)
                {
                    selectedAlarm.AddRange(kv.Value.Select(alarm
                        => new Alarm
                        {
                            Name = Enum.TryParse(kv.Key, out EmbryxAlarmType alarmType) ? alarmType.ToDescription() : kv.Key,
                            State = alarm.Value.State,
                            Type = alarmType,
                            DeviceIndex = alarm.Value.DeviceIndex,
                            AlarmAction = alarm.Value.AlarmAction
                        }));

                }
                return selectedAlarm;
            }

            return [];
        }

        /// <summary>
        /// Keeps only keys that begin with none of the exclusion prefixes (case-insensitive). An
        /// empty exclusion list keeps every key, and each kept key is reduced to its highest alarm.
        /// </summary>
        public static List<Alarm> GetAlarmsListByExclusionList(this CircuitDetailView circuit, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDictionary, List<string> exclusionList)
        {
            if (alarmsDictionary.Any())
            {
                List<Alarm> selectedAlarm = alarmsDictionary.Where(alarm => !exclusionList.Any(a => alarm.Key.ToLower().StartsWith(a.ToLower()))).
                    Select(alarm => new Alarm
                    {
                        Name = Enum.TryParse(alarm.Key, out EmbryxAlarmType alarmType) ? alarmType.ToDescription() : alarm.Key,
                        State = GetHighestAlarmState(circuit, alarm.Value).State,
                        Type = alarmType,
                        DeviceIndex = GetHighestAlarmState(circuit, alarm.Value).DeviceIndex,
                        AlarmAction = GetHighestAlarmState(circuit, alarm.Value).AlarmAction,
                    }).
                    ToList();

                return selectedAlarm;
            }

            return [];
        }

        /// <summary>
        /// This is the per-device form of the exclusion filter: every device entry under a kept key
        /// becomes its own Alarm.
        /// </summary>
        public static List<Alarm> GetAlarmsListWithIndexByExclusionList(this CircuitDetailView circuit, ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDictionary, List<string> exclusionList)
        {
            if (alarmsDictionary.Any())
            {
                var selectedAlarm = new List<Alarm>();

                var itemsWithAlarmName = alarmsDictionary.Where(alarm => !exclusionList.Any(a => alarm.Key.ToLower().StartsWith(a.ToLower())));

                foreach (var kv in itemsWithAlarmName)
                {
                    selectedAlarm.AddRange(kv.Value.Select(alarm
                        => new Alarm
                        {
                            Name = Enum.TryParse(kv.Key, out EmbryxAlarmType alarmType) ? alarmType.ToDescription() : kv.Key,
                            State = alarm.Value.State,
                            Type = alarmType,
                            DeviceIndex = alarm.Value.DeviceIndex,
                            AlarmAction = alarm.Value.AlarmAction
                        }));

                }
                return selectedAlarm;
            }

            return [];
        }


    }
}
