/*
 * Asks a network device to reset by queuing an outgoing message rather than changing stored data.
 * The device's internal Guid is mapped to its external id through the id cache, and the gateway
 * for that external id is looked up. A message aimed at "system"/"reset" is then enqueued with a
 * JSON payload whose value is true. When the target is itself a gateway, the device path parts are
 * left null.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices

{
    public class NetworkDeviceRestartCommandHandler : TransactedCommandHandlerBase<NetworkDeviceRestartCommand>
    {
        /// <summary>
        /// The handler only enqueues messages; when and how they are sent is left to the collector.
        /// </summary>
        private readonly IEmbryxMessageCollector _messageCollector;
        private readonly IGatewayIdProvider _gatewayIdProvider;
        private readonly IDeviceIdCache _deviceIdCache;

        public NetworkDeviceRestartCommandHandler(IEmbryxMessageCollector messageCollector, IGatewayIdProvider gatewayIdProvider, IDeviceIdCache deviceIdCache, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
        {
            _messageCollector = messageCollector;
            _gatewayIdProvider = gatewayIdProvider;
            _deviceIdCache = deviceIdCache;
        }

        protected override void HandleInternal(NetworkDeviceRestartCommand command)
        {
            // The payload carries a single value of true and is serialized with Newtonsoft.Json
            // when the message is built below.
            var payload = new EmbryxPayload(new EmbryxPayloadData() { Value = true });
            // The cache turns the command's internal Guid into the external id used for both the
            // gateway lookup and the message address.
            var embryxId = new EmbryxId(_deviceIdCache.GetExternalId(command.NetworkDeviceId));
            var gatewayId = _gatewayIdProvider.GetGatewayId(embryxId.ExternalId);
            // The two conditional arguments give the message its shape. For a gateway both are
            // null. For any other device they become "devices" and that device's external id.
            _messageCollector.EnqueueMessage(new EmbryxMessage(
                gatewayId,
                embryxId.IsGateway() ? null : "devices",
                embryxId.IsGateway() ? null : embryxId.ExternalId,
                "system",
                "reset",
                JsonConvert.SerializeObject(payload)
            ));

        }
    }
}
