/*
 * Top-level overview result; Panels is get-only and starts empty, so callers add to it and cannot
 * replace it.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views
{
    public class SiteOverviewView
    {
        public Guid SiteId { get; set; } = Guid.Empty;

        public List<SiteOverviewPanelView> Panels { get; } = new List<SiteOverviewPanelView>();
    }
}
