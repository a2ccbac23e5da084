/*
 * Declares a single PublishEvents call, taking no arguments and returning nothing, for publishing
 * audit events.
 */
namespace Galvinia.TraceNetCloud.Core.Domain
{    public interface IDomainEventAuditPublisher
    {
        void PublishEvents();
    }
}
