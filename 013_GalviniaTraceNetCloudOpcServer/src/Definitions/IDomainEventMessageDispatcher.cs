/*
 * Contract through which a single domain event message is dispatched.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.OpcServer.Definitions;

public interface IDomainEventMessageDispatcher
{
    void DispatchMessage(GenesisServerDomainEventMessageV1 message);
}
