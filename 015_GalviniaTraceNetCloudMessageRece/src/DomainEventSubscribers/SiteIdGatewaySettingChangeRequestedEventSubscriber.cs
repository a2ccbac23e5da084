/*
 * Reacts to gateway setting change events about the SiteId setting by running a
 * RefreshSiteIdCommand. The payload is deserialized, and any change to a setting other than SiteId
 * is ignored. A refresh is sent only when a static lock is obtained, so an event that fails to get
 * the lock does nothing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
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

        /// <summary>
        /// Static, so every instance of this subscriber contends for the same lock, however many
        /// scoped instances exist.
        /// </summary>
        private static readonly object _lock = new();

        private readonly HashSet<string> _subscribedEventNames = new(new[]
        {
             typeof(GatewaySettingChangeRequestedEvent).Name
        });

        public SiteIdGatewaySettingChangeRequestedEventSubscriber(
            ICommandHandler<RefreshSiteIdCommand> refreshSiteIdCommandHandler)
        {
            _refreshSiteIdCommandHandler = refreshSiteIdCommandHandler;
        }

        /// <summary>
        /// Returns a new copy, so callers cannot change the subscriber's own set.
        /// </summary>
        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            var eventObject = JsonConvert.DeserializeObject<GatewaySettingChangeRequestedEvent>(message.Payload);

            if (eventObject is null || eventObject.SettingType != EmbryxNetworkDeviceSetting.SiteId)
            {
                return;
            }

            using TryLock tryLock = new(_lock, 0);
            // The lock was not obtained, so this event returns without sending a refresh.
            if (!tryLock.HasLock)
            {
                return;
            }

            RefreshSiteIdCommand command = new();
            _refreshSiteIdCommandHandler.Handle(command);
        }
    }
}
