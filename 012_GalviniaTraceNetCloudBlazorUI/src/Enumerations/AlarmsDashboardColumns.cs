/*
 * Columns of the alarms dashboard, with Description attributes attaching header text to most
 * members. Checkbox carries an empty description. The texts Changed At and Changed By each appear
 * twice, once on the forced-on columns and once on the lockout columns, so the text alone cannot
 * tell those columns apart. Status, Circuit, Location, ReadingUnit, Panel and Empty carry no
 * attribute.
 */
using System.ComponentModel;

namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum AlarmsDashboardColumns
{
    [Description("")]
    Checkbox,
    Status,
    Circuit,
    [Description("Alarm Type")]
    AlarmType,
    [Description("Activated At")]
    ActivatedAt,
    [Description("Alarm Set-Point")]
    SetPointAtAlarm,
    [Description("Controller Type")]
    ControllerType,
    Location,
    [Description("Live Temp Reading")]
    LiveTemperatureReading,
    [Description("Live Current Reading")]
    LiveCurrentReading,
    [Description("Live Reading Date")]
    LiveReadingDate,
    ReadingUnit,
    Panel,
    [Description("Recent Note")]
    RecentNote,
    [Description("Current Power State")]
    CurrentPowerState,
    [Description("Changed At")]
    ForcedOnAt,
    [Description("Changed By")]
    ForcedOnBy,
    [Description("Process Tag")]
    ProcessTag,
    [Description("Power State")]
    Powerstate,
    [Description("LOTO Status")]
    LockedOutStatus,
    [Description("Changed At")]
    LockedOutAt,
    [Description("Changed By")]
    LockedOutBy,
    Empty
}
