/*
 * Maps alarm states to CSS class names and font sizes, and folds the alarm states held in nested
 * dictionaries into one state for a circuit or a panel. The folding methods flatten every inner
 * alarm's State into a list and take Max, giving the state with the largest underlying enum value,
 * or Normal when there are none; the panel method runs the circuit method per circuit and takes
 * the Max of those results.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class AlertHelper
    {
        public static string GetAlarmStateColor(EmbryxAlarmState state)
        {
            // Invalid and Pending share the danger class; any state not listed, Active included,
            // gets an empty string.
            return state switch
            {
                EmbryxAlarmState.Invalid => "text-danger",
                EmbryxAlarmState.Pending => "text-danger",
                EmbryxAlarmState.Acknowledged => "text-warning",
                EmbryxAlarmState.Normal => "text-success",
                _ => ""
            };
        }

        public static string GetAlarmBackgroundColor(EmbryxAlarmState alarmState) =>
            alarmState switch
            {
                EmbryxAlarmState alarm when alarm == EmbryxAlarmState.Acknowledged => "acknowledged-alarm",
                EmbryxAlarmState alarm when alarm == EmbryxAlarmState.Pending || alarm == EmbryxAlarmState.Active => "active-alarm pending",
                EmbryxAlarmState alarm when alarm == EmbryxAlarmState.Invalid => "active-alarm",
                _ => "default-badge"
            };


        public static string GetAlarmStateFontSize(EmbryxAlarmState state)
        {
            // Every listed state gives the same 14px; any other state gets an empty string.
            return state switch
            {
                EmbryxAlarmState.Invalid => "14px",
                EmbryxAlarmState.Pending => "14px",
                EmbryxAlarmState.Acknowledged => "14px",
                EmbryxAlarmState.Normal => "14px",
                _ => ""
            };
        }

        public static EmbryxAlarmState GetCircuitAlarmState(CircuitDetailView circuit)
        {
             
            // Each outer value is an inner dictionary whose entries enumerate as key-value pairs,
            // so alarm.Value is the alarm and its key is dropped.
            var alarmStates = circuit.Alarms.Values
                .SelectMany(alarms => alarms
                    .Select(alarm => alarm.Value.State)).ToList();


            if (!alarmStates.Any())
            {
                return EmbryxAlarmState.Normal;
                    
            }
            else
            {
                // Find the highest priority state
                return alarmStates.Max();
            }
        }

        public static EmbryxAlarmState GetCircuitAlarmState(ConcurrentDictionary<string, ConcurrentDictionary<byte, Query.QueryHandlers.Alarms.Models.Alarm>> alarmsDict)
        {
            
            var alarmStates = alarmsDict.Values
                .SelectMany(alarms => alarms
                    .Select(alarm => alarm.Value.State)).ToList();
                

            if (!alarmStates.Any())
            {
                return EmbryxAlarmState.Normal;
                    
            }
            else
            {
                // Find the highest priority state
                return alarmStates.Max();
            }
        }

        public static EmbryxAlarmState GetPanelAlarmState(List<CircuitDetailView> circuits)
        {

            // A circuit with no alarms contributes Normal here, so a panel of quiet circuits
            // yields Normal, as does an empty list.
            var highestStates = circuits.Select(c => GetCircuitAlarmState(c)).ToList();

            if (!highestStates.Any())
            {
                return EmbryxAlarmState.Normal;                
            }
            else
            {
                // Find the highest priority state
                return highestStates.Max();
            }
        }
    }
}
