/*
 * Pairs each reporting state with a display label through the Description attribute.
 */
using ServiceStack.DataAnnotations;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper;

public enum DeviceAvailability
{
    [Description("Actively Reporting")] Reporting,

    [Description("Not Reporting")] Silent
}
