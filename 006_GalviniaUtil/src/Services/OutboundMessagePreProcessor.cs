/*
 * Applies each registered outbound mutator to an outgoing message in ascending Order, chaining
 * results so each mutator sees its predecessor's output. With no mutators, Aggregate returns the
 * message unchanged.
 */
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.Util.Services;

internal class OutboundMessagePreProcessor : IOutboundMessagePreProcessor
{
    private readonly IOrderedEnumerable<IOrderedOutboundMessageMutator> _mutators;

    public OutboundMessagePreProcessor(IEnumerable<IOrderedOutboundMessageMutator> mutators)
    {
        _mutators = mutators.OrderBy(o => o.Order);
    }

    public EmbryxMessage ProcessMessage(EmbryxMessage message)
    {
        return _mutators.Aggregate(message, (current, mutator) => mutator.Mutate(current));
    }
}
