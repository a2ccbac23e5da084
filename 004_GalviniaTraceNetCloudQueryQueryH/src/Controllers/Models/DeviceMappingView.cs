/*
 * Wraps a list of device mapping rows as one result object.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class DeviceMappingView
    {      
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public List<DeviceMappingViewItem> DeviceMappings { get; set; } = new List<DeviceMappingViewItem>();
    }
}
