/*
 * When the command's IsRefresh flag is set, passes an empty string to the gateway id provider's
 * SetRefreshGatewayId. When the flag is false, nothing is done.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices

{
    public class RefreshGatewayIdCommandHandler : TransactedCommandHandlerBase<RefreshGatewayIdCommand>
    {
        private readonly IGatewayIdProvider _gatewayIdProvider;

        public RefreshGatewayIdCommandHandler(IGatewayIdProvider gatewayIdProvider, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
        {
            _gatewayIdProvider = gatewayIdProvider;
        }

        protected override void HandleInternal(RefreshGatewayIdCommand command)
        {
            // Only a true IsRefresh reaches the provider, so a false flag makes the whole handler
            // a no-op.
            if (command.IsRefresh)
            {
                _gatewayIdProvider.SetRefreshGatewayId("");
            }
        }
    }
}
