/*
 * Pairs each communication state with a display label through ServiceStack's Description
 * attribute.
 */
using ServiceStack.DataAnnotations;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper;

public enum CommunicationStatus
{
    [Description("Operational")] Online,

    [Description("Comm Error")] Offline
}
