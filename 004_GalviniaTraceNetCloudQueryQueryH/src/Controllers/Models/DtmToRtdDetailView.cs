/*
 * Wraps a list of DtmToRtdDetailViewItem rows as one result object.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class DtmToRtdDetailView
    {      
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<DtmToRtdDetailViewItem> DtmRtds { get; set; } = new List<DtmToRtdDetailViewItem>();
    }
}
