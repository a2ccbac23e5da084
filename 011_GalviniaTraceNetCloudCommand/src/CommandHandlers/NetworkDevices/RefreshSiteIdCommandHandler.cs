/*
 * Forces the site id provider to refresh its site id. Unlike the neighbouring handlers, it derives
 * from CommandHandlerBase, built from a log helper and a message publisher, not from
 * TransactedCommandHandlerBase, so it takes none of the transacted dependencies.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices

{
    public class RefreshSiteIdCommandHandler : CommandHandlerBase<RefreshSiteIdCommand>
    {
        private readonly ISiteIdProvider _siteIdProvider;

        public RefreshSiteIdCommandHandler(ISiteIdProvider siteIdProvider, ILogHelper logHelper, IEmbryxMessagePublisher embryxMessagePublisher) : base(logHelper, embryxMessagePublisher)
        {
            _siteIdProvider = siteIdProvider;
        }

        protected override void HandleInternal(RefreshSiteIdCommand command)
        {
            // The handler reads nothing from the command; every call forces a refresh.
            _siteIdProvider.ForcedRefreshSiteId();
        }
    }
}
