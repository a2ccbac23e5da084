/*
 * Refreshes a controller by asking its parent, through a config and addChild message, to add the
 * controller as a device child. The controller's external id comes from the cache, and the
 * parent's id is derived from it through EmbryxId. The message naming the controller is then
 * queued to that parent.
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

public class RefreshControllerCommandHandler : CommandHandlerBase<RefreshControllerCommand>
{
    private readonly IDeviceIdCache _deviceIdCache;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private readonly IEmbryxMessageCollector _embryxMessageCollector;

    public RefreshControllerCommandHandler(ILogHelper logHelper, IDeviceIdCache deviceIdCache, IGatewayIdProvider gatewayIdProvider, IEmbryxMessageCollector embryxMessageCollector)
            : base(logHelper, embryxMessageCollector as IEmbryxMessagePublisher)
    {
        _deviceIdCache = deviceIdCache;
        _gatewayIdProvider = gatewayIdProvider;
        _embryxMessageCollector = embryxMessageCollector;
    }

    protected override void HandleInternal(RefreshControllerCommand command)
    {
        var controllerExtenalId = _deviceIdCache.GetExternalId(command.ControllerId);

        // This is the same hex check as the readings refresh. Ids that do not parse as a 64-bit
        // hex number, including null, end the call with nothing queued, which is what lets the
        // null-forgiving operator below hold.
        if(!ulong.TryParse(controllerExtenalId, System.Globalization.NumberStyles.HexNumber, null, out _))
        { return; }

        var parentExternalId = new Galvinia.TraceNetCloud.Dalrevik.Model.EmbryxId(controllerExtenalId!).ParentId;

        var method = "addChild";
        EmbryxPayload payload = new(new { type = "device", id = controllerExtenalId });

        // Addressed to the parent rather than to the controller, with the object group fixed to
        // "devices" instead of being derived from the id.
        EmbryxMessage message = new(
            _gatewayIdProvider.GetGatewayId(parentExternalId.ExternalId),
            "devices",
            parentExternalId.ExternalId,
            "config",
            method,
            JsonConvert.SerializeObject(payload)
        );

        _embryxMessageCollector.EnqueueMessage(message);
    }
}
