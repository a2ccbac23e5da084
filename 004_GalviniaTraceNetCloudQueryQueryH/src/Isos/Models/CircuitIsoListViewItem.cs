/*
 * One entry of a per-circuit Iso list, holding its id, name and thumbnail bytes.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models
{
    public class CircuitIsoListViewItem
    {
        public long IsoId { get; set; }
        public string IsoName { get; set; }
        public byte[] Thumbnail { get; set; }
    }
}
