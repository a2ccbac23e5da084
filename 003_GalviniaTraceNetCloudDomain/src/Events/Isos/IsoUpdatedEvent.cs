/*
 * Event that carries an Iso's 64-bit id and its name, both set once in the constructor and exposed
 * read-only.
 */
using System.Text.Json.Serialization;

namespace Galvinia.TraceNetCloud.Domain.Events.Isos
{
    public class IsoUpdatedEvent : DomainEventBase<IsoUpdatedEvent>
    {
        public IsoUpdatedEvent(long isoId, string isoName)
        {
            IsoId = isoId;
            IsoName = isoName;
        }

        public Int64 IsoId { get; }
        public string IsoName { get; }
    }
}
