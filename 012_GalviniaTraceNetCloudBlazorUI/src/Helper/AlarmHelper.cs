/*
 * Maps alarm states to CSS class and font-size strings for the UI, and folds many alarm states
 * into one per circuit or panel. Folding takes the highest EmbryxAlarmState value, so it depends
 * on the enum's declared order, and returns Normal when nothing is left to compare.
 */
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alarms.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper;

public static class AlarmHelper
{
	/// <summary>
	/// Pending shares Active's class; CleanUpSilenced and any other unlisted state get an empty
	/// string.
	/// </summary>
	public static string GetAlarmStateColor(EmbryxAlarmState state)
	{
		switch (state)
		{
			case EmbryxAlarmState.Active:
			case EmbryxAlarmState.Pending:
				return "text-danger";
			case EmbryxAlarmState.Acknowledged:
				return "text-warning";
			case EmbryxAlarmState.Normal:
				return "text-success";
		}

		return "";
	}

	/// <summary>
	/// Unlike the text colour, CleanUpSilenced is grouped with Pending here, while Normal falls
	/// through to "default-badge".
	/// </summary>
	public static string GetAlarmBackgroundColor(EmbryxAlarmState alarmState)
	{
		switch (alarmState)
		{
			case EmbryxAlarmState.Acknowledged:
				return "acknowledged-alarm";
			case EmbryxAlarmState.Active:
				return "active-alarm";
			case EmbryxAlarmState.Pending:
			case EmbryxAlarmState.CleanUpSilenced:
				return "active-alarm pending";
		}

		return "default-badge";
	}

	public static string GetAlarmStateFontSize(EmbryxAlarmState state)
	{
		switch (state)
		{
			case EmbryxAlarmState.Active:
			case EmbryxAlarmState.Pending:
				return "14px";
			case EmbryxAlarmState.Acknowledged:
				return "14px";
			case EmbryxAlarmState.Normal:
				return "14px";
		}

		return "";
	}

	/// <summary>
	/// Flattens the two-level alarm map into one list of states, so a circuit with no alarms comes
	/// out as Normal.
	/// </summary>
	public static EmbryxAlarmState GetCircuitAlarmState(CircuitDetailView circuit)
	{
		var circuitAlarmStates = circuit.Alarms.Values.SelectMany(alarms => alarms.Values.Select(alarm => alarm.State)).ToList();

		// Max on an empty sequence of enum values throws InvalidOperationException, so the empty
		// case returns first.
		if (!circuitAlarmStates.Any())
		{
			return EmbryxAlarmState.Normal;
		}

		return circuitAlarmStates.Max();
	}

	public static EmbryxAlarmState GetCircuitAlarmState(ConcurrentDictionary<string, ConcurrentDictionary<byte, Alarm>> alarmsDict)
	{
		var values = alarmsDict.Values.SelectMany(alarms => alarms.Values.Select(alarm => alarm.State)).ToList();
		if (!values.Any())
		{
			return EmbryxAlarmState.Normal;
		}

		return values.Max();
	}

	/// <summary>
	/// Each circuit is reduced first, so a circuit without alarms counts as Normal in the panel's
	/// maximum.
	/// </summary>
	public static EmbryxAlarmState GetPanelAlarmState(List<CircuitDetailView> circuits)
	{
		var panelStates = circuits.Select(circuit => GetCircuitAlarmState(circuit)).ToList();

		if (!panelStates.Any())
			return EmbryxAlarmState.Normal; // In case panelStates list is empty to avoid exceptions

		return panelStates.Max(); // Finds the maximum value in the list
	}

    /// <summary>
    /// The unnamed return type drops the tuple names below, so callers get the image path first and
    /// the title second.
    /// </summary>
    public static (string, string) DetermineModalDisplayDetails(EmbryxAlarmType alarmType)
    {
        // The tests run in order on the enum name, case-insensitively: a name holding both
        // "ground" and "current" gets the ground-current entry, and "temp" beats both.
        if (alarmType.ToString().Contains("temp", StringComparison.InvariantCultureIgnoreCase))
        {
            return (ImagePath: "/images/thermometer.png", Title: "Temperature Alarms");
        }
        else if (alarmType.ToString().Contains("ground", StringComparison.InvariantCultureIgnoreCase))
        {
            return (ImagePath: "/images/ground-current.png", Title: "Ground Current Alarms");
        }
        else if (alarmType.ToString().Contains("current", StringComparison.InvariantCultureIgnoreCase))
        {
            return (ImagePath: "/images/current.png", Title: "Current Alarms");
        }
        else
        {
            return (ImagePath: "/images/bell.png", Title: "Miscellaneous Alarms");
        }
    }
}
