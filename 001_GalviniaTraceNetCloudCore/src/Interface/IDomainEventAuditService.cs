/*
 * Audit contract that takes one domain event per Write call.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Core.Interface
{
    public interface IDomainEventAuditService
    {
        void Write(IDomainEvent domainEvent);
    }
}
