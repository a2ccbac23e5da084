/*
 * Flags combine bitwise: Ack | LotoOn is 1 + 4 = 5, and None (0) sets no filter.
 */
using System;

namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

[Flags]
public enum DashboardStateFilters
{
    None = 0,
    Ack = 1,
    Unack = 2,
    LotoOn = 4,
    LotoOff = 8,
    ForcedOn = 16,
    NotForced = 32
}
