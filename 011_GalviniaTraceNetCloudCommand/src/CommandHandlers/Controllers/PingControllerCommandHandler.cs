/*
 * Turns a ping command into an outgoing device message. The circuit id is mapped to its external
 * id through the id cache, and the color and count become a JSON payload. The message is queued on
 * the collector, addressed by gateway, object group and device id under the system and ping pair.
 */
using Galvinia.Logging.Interface;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class PingControllerCommandHandler : CommandHandlerBase<PingControllerCommand>
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;

    /// <summary>
    /// The base receives the same collector through an as cast, which yields null if the collector
    /// does not also implement IEmbryxMessagePublisher.
    /// </summary>
    public PingControllerCommandHandler(ILogHelper logHelper, IDeviceIdCache deviceIdCache, IGatewayIdProvider gatewayIdProvider, IEmbryxMessageCollector embryxMessageCollector)
            : base(logHelper, embryxMessageCollector as IEmbryxMessagePublisher)
    {
        _deviceIdCache = deviceIdCache;
        _messageCollector = embryxMessageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    protected override void HandleInternal(PingControllerCommand command)
    {
        var deviceId = (StringHexadecimal16)_deviceIdCache.GetExternalId(command.CircuitId);

        // X8 pads to eight uppercase hex digits, so a Color of 16711680 (0xFF0000) becomes
        // "0x00FF0000".
        var colorInHex = $"0x{command.Color:X8}";

        EmbryxPayload payload = new(new { color = colorInHex, count = command.Count });

        _messageCollector.EnqueueMessage(
                    new EmbryxMessage(
                        _gatewayIdProvider.GetGatewayId(deviceId),
                        EmbryxIdHelper.GetObjectGroup(deviceId),
                        deviceId,
                        "system",
                        "ping",
                        JsonConvert.SerializeObject(payload)
                    ));
    }
}
