/*
 * Asks a circuit device to send all of its readings. The circuit's Guid is turned into an external
 * id through the device id cache, and that id is checked to be hexadecimal. One message is then
 * queued on the collector, carrying the id's gateway and object group, a readings/getAll subject
 * pair and a serialized true payload. The handler only enqueues and sends nothing itself. The
 * collector is also handed to the base class as the message publisher.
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

public class RefreshAllCircuitReadingsCommandHandler : CommandHandlerBase<RefreshAllCircuitReadingsCommand>
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    /// <summary>
    /// The `as` cast gives the base class a null publisher if the collector does not also implement
    /// IEmbryxMessagePublisher.
    /// </summary>
    public RefreshAllCircuitReadingsCommandHandler(
        ILogHelper logHelper,
        IDeviceIdCache deviceIdCache,
        IGatewayIdProvider gatewayIdProvider,
        IEmbryxMessageCollector embryxMessageCollector)
        : base(logHelper, embryxMessageCollector as IEmbryxMessagePublisher)
    {
        _deviceIdCache = deviceIdCache;
        _messageCollector = embryxMessageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    protected override void HandleInternal(RefreshAllCircuitReadingsCommand command)
    {
        var externalId = _deviceIdCache.GetExternalId(command.CircuitId);
        // The id must parse as an unsigned hexadecimal number of at most 16 digits. "1A2B" passes,
        // while "0x1A2B" (prefix not allowed) and a 17-digit id (ulong overflow) fail. On failure
        // the command is dropped quietly and nothing is queued. The parsed number itself is thrown
        // away.
        if(!ulong.TryParse(externalId, NumberStyles.HexNumber, null, out var _))
            return;
        // The payload carries only a true flag. The subject and property strings below say which
        // action is wanted.
        var message = new EmbryxPayload(new EmbryxPayloadData { Value = true });
        // Gateway and object group both come from the same external id. The payload is serialized
        // to a JSON string with Newtonsoft before it goes into Value.
        _messageCollector.EnqueueMessage(new(
            System: _gatewayIdProvider.GetGatewayId(externalId),
            ObjectGroup: EmbryxIdHelper.GetObjectGroup(externalId),
            ExternalId: externalId,
            Subject: "readings",
            Properties: "getAll",
            Value: JsonConvert.SerializeObject(message)));
    }
}
