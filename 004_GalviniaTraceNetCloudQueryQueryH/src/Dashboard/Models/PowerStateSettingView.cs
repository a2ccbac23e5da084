/*
 * Holds a power state setting value and who last changed it, and when.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models
{
    public record PowerStateSettingView(
        string PowerStateValue,
        DateTimeOffset PowerStateLastModifiedAt,
        string PowerStateLastModifiedBy);
}
