/*
 * Carries a site's id with its old and new names as an immutable domain event.
 */
using Galvinia.TraceNetCloud.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Site
{
    public class SiteRenamedEvent(Guid siteId, string oldName, string newName) : DomainEventBase<SiteRenamedEvent>
    {
        public Guid SiteId { get; } = siteId;

        public string OldName { get; } = oldName;

        public string NewName { get; } = newName;
    }
}
