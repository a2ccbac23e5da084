/*
 * Models a site with an id and a name, and raises a rename event only when the name actually
 * changes.
 */
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Site
{
    public class Site : DomainEntityBase, IRenamable
    {
        public Site(Guid siteId, string siteName)
        {
            SiteId = siteId;
            SiteName = siteName;
        }

        public Guid SiteId { get; }

        public string SiteName { get; private set; }

        public void Rename(string newName)
        {
            // The comparison is ordinal and case-sensitive, so "north" to "North" counts as a
            // rename and raises an event.
            if (this.SiteName == newName)
            {
                return;
            }

            var oldName = SiteName;
            this.SiteName = newName;
            RaiseEvent(new SiteRenamedEvent(this.SiteId, oldName, newName));
        }
    }
}
