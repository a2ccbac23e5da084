/*
 * Wraps the Iso items found for one device, as returned by GetIsoByDeviceIdQueryHandler.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views
{
    public class IsoDetailView
    {
        public List<IsoDetailViewItem> Isos { get; set; }
    }
}
