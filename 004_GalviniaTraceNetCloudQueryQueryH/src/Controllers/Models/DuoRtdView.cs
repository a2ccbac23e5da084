/*
 * Wraps a list of DuoRtdViewItem rows in a property named DeviceMappings.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class DuoRtdView
    {      
        public List<DuoRtdViewItem> DeviceMappings { get; set; } = new List<DuoRtdViewItem>();
    }
}
