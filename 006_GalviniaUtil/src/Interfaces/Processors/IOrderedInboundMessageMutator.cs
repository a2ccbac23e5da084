/*
 * Mutates an inbound GalviniaMessage and exposes an unsigned Order value that callers can sort by.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.Util.Interfaces.Processors;

public interface IOrderedInboundMessageMutator
{
    public uint Order { get; }

    GalviniaMessage Mutate(GalviniaMessage message);
}
