/*
 * Event that wraps a newly created Iso entity, which both serializers skip. Its id, device id,
 * name, path and thumbnail are exposed as flat read-through properties, so serialized output has
 * no nested entity.
 */
using System.Text.Json.Serialization;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Iso;

namespace Galvinia.TraceNetCloud.Domain.Events.Isos
{
    public class IsoCreatedEvent : DomainEventBase<IsoCreatedEvent>
    {
        public IsoCreatedEvent(Iso newIso)
        {
            NewIso = newIso;
        }

        [Newtonsoft.Json.JsonIgnore]
        [JsonIgnore]
        public Iso NewIso { get; }

        public Int64 IsoId => NewIso.IsoId;
        public Guid DeviceId => NewIso.DeviceId;
        public string IsoName => NewIso.IsoName;
        public string IsoPath => NewIso.IsoPath;
        public string IsoThumbnail => NewIso.IsoThumbnail;
    }
}
