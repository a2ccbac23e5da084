/*
 * Dashboard tabs; ForcedOn's Description supplies the spaced text Forced On.
 */
using System.ComponentModel;

namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum DashboardTab
{
    Alarms,
    LOTO,
    [Description("Forced On")]
    ForcedOn
}
