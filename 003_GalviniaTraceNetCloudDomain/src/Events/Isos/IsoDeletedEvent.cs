/*
 * Event that carries the 64-bit id of an Iso, taken as long and exposed as the same Int64 type.
 */
using System.Text.Json.Serialization;

namespace Galvinia.TraceNetCloud.Domain.Events.Isos
{
    public class IsoDeletedEvent : DomainEventBase<IsoDeletedEvent>
    {
        public IsoDeletedEvent(long isoId)
        {
            IsoId = isoId;
        }

        public Int64 IsoId { get; }
    }
}
