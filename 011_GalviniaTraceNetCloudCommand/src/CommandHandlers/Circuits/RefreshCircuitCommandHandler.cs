/*
 * Refreshes a circuit by sending an addChild request to its parent panel rather than to the
 * circuit itself. The circuit's external id comes from the device id cache and must be
 * hexadecimal. Its parent is worked out from that id with EmbryxId. The message goes to the
 * panel's gateway, with a "devices" object group and "config" subject, and names the circuit in
 * the payload. It is queued on the collector, which the base class also receives as its publisher.
 */
using System.Globalization;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits;

public class RefreshCircuitCommandHandler : CommandHandlerBase<RefreshCircuitCommand>
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private readonly IEmbryxMessageCollector _embryxMessageCollector;

    public RefreshCircuitCommandHandler(
        ILogHelper logHelper,
        IDeviceIdCache deviceIdCache,
        IGatewayIdProvider gatewayIdProvider,
        IEmbryxMessageCollector embryxMessageCollector)
        : base(logHelper, embryxMessageCollector as IEmbryxMessagePublisher)
    {
        _deviceIdCache = deviceIdCache;
        _gatewayIdProvider = gatewayIdProvider;
        _embryxMessageCollector = embryxMessageCollector;
    }

    protected override void HandleInternal(RefreshCircuitCommand command)
    {
        var deviceExternalId = _deviceIdCache.GetExternalId(command.CircuitId);
        // Ids that do not parse as a hex ulong end the command quietly, before any EmbryxId is
        // built.
        if (!ulong.TryParse(deviceExternalId, NumberStyles.HexNumber, null, out var _))
            return;
        // From here on the panel's id is the one used, for the gateway lookup, the ExternalId and
        // the routing. The circuit's id appears only inside the payload.
        var panel = new EmbryxId(deviceExternalId).ParentId;
        const string actionVerb = "addChild";
        // The anonymous object's property name `circuit` becomes the JSON key. Renaming it changes
        // what the panel receives.
        var payload = new EmbryxPayload(new { circuit = deviceExternalId });
        // The object group is the literal "devices" here, not EmbryxIdHelper.GetObjectGroup,
        // unlike the two getAll refresh handlers.
        var message = new EmbryxMessage(
            _gatewayIdProvider.GetGatewayId(panel.ExternalId),
            "devices",
            panel.ExternalId,
            "config",
            actionVerb,
            JsonConvert.SerializeObject(payload));
        _embryxMessageCollector.EnqueueMessage(message);        
    }
}
