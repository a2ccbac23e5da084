/*
 * Handles one GenesisServerDomainEventMessageV1 per call and returns nothing.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors
{
    public interface IDomainEventSubscriber
    {
        void Handle(GenesisServerDomainEventMessageV1 message);
    }
}
