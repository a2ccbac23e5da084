/*
 * Holds a lockout tag-out setting value and who last changed it, and when.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models
{
    public record LockoutTagOutSettingView(
        string LockoutTagOutValue,
        DateTimeOffset LockoutTagOutLastModifiedAt,
        string LockoutTagOutLastModifiedBy);
}
