/*
 * Asks a circuit device to resend all of its settings. It follows the same path as the readings
 * refresh: cache lookup of the external id, a hex check, and one queued message built from the
 * id's gateway and object group. The message uses a settings/getAll subject and a serialized true
 * payload. Nothing is sent directly. The collector both queues the message and, through the `as`
 * cast, serves as the base class's publisher.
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

public class RefreshAllCircuitSettingsCommandHandler : CommandHandlerBase<RefreshAllCircuitSettingsCommand>
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;

    public RefreshAllCircuitSettingsCommandHandler(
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

    protected override void HandleInternal(RefreshAllCircuitSettingsCommand command)
    {
        var externalId = _deviceIdCache.GetExternalId(command.CircuitId);
        // An id that is not a hexadecimal number of at most 16 digits, such as "0x0F" or a
        // 17-digit value, ends the handler with no message and no error.
        if (!ulong.TryParse(externalId, NumberStyles.HexNumber, null, out var _))
            return;
        var message = new EmbryxPayload(new EmbryxPayloadData { Value = true });
        // The arguments are positional here and go in the order System, ObjectGroup, ExternalId,
        // Subject, Properties, Value, the same order the readings handler names. Swapping two of
        // the strings would mislabel the message without a compile error.
        _messageCollector.EnqueueMessage(new(
            _gatewayIdProvider.GetGatewayId(externalId),
            EmbryxIdHelper.GetObjectGroup(externalId),
            externalId,
            "settings",
            "getAll",
            JsonConvert.SerializeObject(message)));
    }
}
