/*
 * Asks one controller to report all its readings by queueing a readings and getAll message whose
 * payload sets Value to true. The controller id is resolved to an external id through the cache.
 * Only ids that parse as an unsigned 64-bit hexadecimal number are sent, and anything else is
 * dropped without a message.
 */
using Galvinia.Logging.Interface;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class RefreshAllControllerReadingsCommandHandler : CommandHandlerBase<RefreshAllControllerReadingsCommand>
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;

    public RefreshAllControllerReadingsCommandHandler(ILogHelper logHelper, IDeviceIdCache deviceIdCache, IGatewayIdProvider gatewayIdProvider, IEmbryxMessageCollector embryxMessageCollector)
            : base(logHelper, embryxMessageCollector as IEmbryxMessagePublisher)
    {
        _deviceIdCache = deviceIdCache;
        _messageCollector = embryxMessageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    protected override void HandleInternal(RefreshAllControllerReadingsCommand command)
    {
        var controllerExtenalId = _deviceIdCache.GetExternalId(command.ControllerId);

        // HexNumber accepts bare hex digits only. "00A1B2" passes, while "0x1F", null, empty text
        // or more than sixteen digits fail and end the call without queueing or logging.
        if (!ulong.TryParse(controllerExtenalId, System.Globalization.NumberStyles.HexNumber, null, out _))
        {
            return;
        }

        EmbryxPayload payload = new(new EmbryxPayloadData { Value = true });

        // The gateway and the object group are both derived from the same external id.
        _messageCollector.EnqueueMessage(
            new EmbryxMessage(
                _gatewayIdProvider.GetGatewayId(controllerExtenalId),
                EmbryxIdHelper.GetObjectGroup(controllerExtenalId),
                controllerExtenalId,
                "readings",
                "getAll",
                JsonConvert.SerializeObject(payload)
            ));
    }
}
