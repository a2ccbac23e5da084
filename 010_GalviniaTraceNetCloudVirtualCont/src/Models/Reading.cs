/*
 * Pairs a UnitValue with the time it occurred, and records compare by both fields.
 */
using System;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    public record Reading(UnitValue UnitValue, DateTimeOffset OccurredAt);
}
