/*
 * Passes an inbound message through every registered inbound mutator in ascending Order, each one
 * receiving the previous one's output. With no mutators, the message comes back unchanged.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.Util.Services;

internal class InboundMessagePreProcessor : IInboundMessagePreProcessor
{
    private readonly IOrderedEnumerable<IOrderedInboundMessageMutator> _mutators;

    public InboundMessagePreProcessor(IEnumerable<IOrderedInboundMessageMutator> mutators)
    {
        // OrderBy is deferred and stable, so the sort is redone on each call and mutators with
        // equal Order keep their injected sequence.
        _mutators = mutators.OrderBy(o => o.Order);
    }

    public GalviniaMessage ProcessMessage(GalviniaMessage message)
    {
        return !_mutators.Any() ? message : _mutators.Aggregate(message, (current, mutator) => mutator.Mutate(current));
    }
}
