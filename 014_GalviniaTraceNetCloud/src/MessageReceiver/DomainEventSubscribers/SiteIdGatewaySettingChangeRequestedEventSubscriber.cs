/*
 * Reacts to GatewaySettingChangeRequestedEvent messages whose JSON payload names the SiteId
 * setting by issuing a RefreshSiteIdCommand that carries no data from the event. A static try-lock
 * is shared by all instances in the process, so at most one refresh runs at a time. A message that
 * arrives while a refresh is running is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.MessageReceiver.DomainEventSubscribers
{
    internal class SiteIdGatewaySettingChangeRequestedEventSubscriber : DomainEventSubscriberBase
    {
        private readonly ICommandHandler<RefreshSiteIdCommand> _refreshSiteIdCommandHandler;

        public SiteIdGatewaySettingChangeRequestedEventSubscriber(ICommandHandler<RefreshSiteIdCommand> refreshSiteIdCommandHandler) 
        {
            _refreshSiteIdCommandHandler = refreshSiteIdCommandHandler;
        }

        private readonly HashSet<string> _subscribedEventNames = new HashSet<string> { "GatewaySettingChangeRequestedEvent" };
        /// <summary>
        /// Each read returns a new copy, so callers cannot change the stored set of event names.
        /// </summary>
        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();
        /// <summary>
        /// Being static, the lock is shared across all instances, not held per subscriber.
        /// </summary>
        private static readonly object _lock = new();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            var data = JsonConvert.DeserializeObject<GatewaySettingChangeRequestedEvent>(message.Payload);

            // only interested in site ID changes for now
            if (data is null || data.SettingType != EmbryxNetworkDeviceSetting.SiteId) return;

            // A zero timeout means a site ID message arriving while another is being handled is
            // dropped, not queued behind it.
            using var @lock = new TryLock(_lock, 0);
            // The lock object is disposed when the method exits, after Handle returns or throws.
            if (!@lock.HasLock) return;

            var refreshSiteIdCommand = new RefreshSiteIdCommand();

            _refreshSiteIdCommandHandler.Handle(refreshSiteIdCommand);
        }

    }
}
