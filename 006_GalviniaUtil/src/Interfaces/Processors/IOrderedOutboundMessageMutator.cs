/*
 * Mutates an outbound EmbryxMessage and exposes an unsigned Order value that callers can sort by.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors;

public interface IOrderedOutboundMessageMutator
{
    public uint Order { get; }

    EmbryxMessage Mutate(EmbryxMessage message);
}
