/*
 * Wraps a list of steam trace rows.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models
{
    public class SteamTraceView
    {
       /// <summary>
       /// A public field, not a property; starts empty.
       /// </summary>
       public List<SteamTraceViewItem> SteamTraces = new List<SteamTraceViewItem>();      
    }
}
