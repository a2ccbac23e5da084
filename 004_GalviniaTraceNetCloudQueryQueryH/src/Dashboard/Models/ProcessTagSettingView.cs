/*
 * Holds a process tag setting value and who last changed it, and when.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models
{
    public record ProcessTagSettingView(
        string ProcessTagValue,
        DateTimeOffset ProcessTagLastModifiedAt,
        string ProcessTagLastModifiedBy);
}
