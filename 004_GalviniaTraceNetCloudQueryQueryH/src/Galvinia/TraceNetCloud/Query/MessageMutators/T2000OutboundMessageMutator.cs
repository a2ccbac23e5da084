using ServiceStack;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.Query.MessageMutators;

/// <summary>
/// This mutator is responsible for mapping data sent to a T2000 such that it uses the correct address scheme it expects
/// </summary>
internal class T2000OutboundMessageMutator : IOrderedOutboundMessageMutator
{
    private readonly IT2000Mapper _t2000Mapper;

    public T2000OutboundMessageMutator(IT2000Mapper t2000Mapper)
    {
        _t2000Mapper = t2000Mapper;
    }

    /// <summary>
    /// Shares order 100 with the inbound mutator on the opposite path.
    /// </summary>
    public uint Order => 100;

    public EmbryxMessage Mutate(EmbryxMessage message)
    {
        // A null message stays null, so a message dropped earlier in the chain remains dropped.
        if (message is null)
            return null;

        var controllerDeviceAddress = new EmbryxId(message.ExternalId);

        // If the device ID is a circuit on the T2000 we need to map the address in the cloud to the address the T2000 unit expects
        // Postcondition: All SmartMemory slots are inverted when sent to/from T2000 units
        if (controllerDeviceAddress.ContextId == "12" && controllerDeviceAddress.IsCircuit())
        {
            // Assuming we cannot map the circumstance then we need to drop the message.  It is either an invalid address or it's not registered in the gateway
            // Precondition: All SmartMemory slots are inverted when sent to/from T2000 units
            if (!_t2000Mapper.TryMapToMemorySlot(message.ExternalId, out var mappedDeviceAddress))
                return null;
            
            // The message returned carries the T2000 memory slot address in place of the cloud
            // circuit address.
            return message.ChangeDeviceAddress(mappedDeviceAddress);
        }

        // Addresses that are not T2000 circuits pass through unchanged.
        return message;
    }
}
