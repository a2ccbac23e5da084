using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.Util.Interfaces.Processors;

namespace Galvinia.TraceNetCloud.Query.MessageMutators;

/// <summary>
/// This mutator is responsible for mapping data sent in from the T2000s, which use inverse addressing, to the correct address within Bucephalus
/// </summary>
internal class T2000InboundMessageMutator : IOrderedInboundMessageMutator
{
    private readonly IT2000Mapper _t2000Mapper;

    public T2000InboundMessageMutator(IT2000Mapper t2000Mapper)
    {
        _t2000Mapper = t2000Mapper;
    }

    /// <summary>
    /// Shares order 100 with the outbound mutator, and its position relative to other inbound
    /// mutators depends on this value.
    /// </summary>
    public uint Order => 100;

    public GalviniaMessage Mutate(GalviniaMessage galviniaMessage)
    {
        // Only Embryx messages carry an address that can be mapped, so every other message type
        // passes through unchanged.
        if (galviniaMessage is not EmbryxMessage embryxMessage)
            return galviniaMessage;

        // The address is parsed once, and only context "12" circuits are remapped.
        var controllerDeviceAddress = new EmbryxId(embryxMessage.ExternalId);

        // If the device ID is a circuit on the T2000 we need to map the address that's coming in from the T2000 unit to the proper address in the cloud
        // Postcondition: All SmartMemory slots are inverted when sent to/from T2000 units
        if (controllerDeviceAddress.ContextId == "12" && controllerDeviceAddress.IsCircuit())
        {
            // Assuming we cannot map the circumstance then we need to drop the message.  It is either an invalid address or it's not registered in the gateway
            // Precondition: All SmartMemory slots are inverted when sent to/from T2000 units
            if (!_t2000Mapper.TryMapToCircuitNumber(embryxMessage.ExternalId, out var mappedDeviceAddress))
                return null;

            // The message returned carries the cloud circuit address in place of the memory slot
            // address.
            return embryxMessage.ChangeDeviceAddress(mappedDeviceAddress);
        }

        // Addresses that are not T2000 circuits pass through unchanged.
        return embryxMessage;
    }
}
