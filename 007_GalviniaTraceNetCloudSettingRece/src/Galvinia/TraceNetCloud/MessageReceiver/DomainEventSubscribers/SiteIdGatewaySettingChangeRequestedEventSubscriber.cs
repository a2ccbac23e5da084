/*
 * Starts a site identifier refresh when a gateway setting change request names the SiteId setting.
 * The event payload is deserialized, and any other setting type is ignored. A lock shared by every
 * instance lets only one refresh run at a time.
 */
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
        /// <summary>
        /// Static, so every instance of this subscriber in the process uses the same lock, not one
        /// lock per instance.
        /// </summary>
        private static readonly object _lock = new();

        private readonly ICommandHandler<RefreshSiteIdCommand> _refreshSiteIdCommandHandler;
        private readonly HashSet<string> _subscribedEventNames = new() { nameof(GatewaySettingChangeRequestedEvent) };

        public SiteIdGatewaySettingChangeRequestedEventSubscriber(ICommandHandler<RefreshSiteIdCommand> refreshSiteIdCommandHandler)
        {
            _refreshSiteIdCommandHandler = refreshSiteIdCommandHandler;
        }

        /// <summary>
        /// Hands out a copy, so a caller that changes the returned set leaves the subscribed event
        /// names unchanged.
        /// </summary>
        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            var gatewaySettingChangedEvent = JsonConvert.DeserializeObject<GatewaySettingChangeRequestedEvent>(message.Payload);
            // Newtonsoft returns null for a payload of JSON null. Such a payload is ignored, as is
            // any setting type other than SiteId.
            if (gatewaySettingChangedEvent is null || gatewaySettingChangedEvent.SettingType != EmbryxNetworkDeviceSetting.SiteId)
            {
                return;
            }

            // A zero timeout means a second site identifier event arriving while a refresh is
            // running is dropped, not queued; the running refresh is relied on to pick up the
            // current site identifier.
            using var tryLock = new TryLock(_lock, 0);
            if (!tryLock.HasLock)
            {
                return;
            }

            // The command carries no data, so the handler works out the current site identifier by
            // itself.
            var refreshSiteIdCommand = new RefreshSiteIdCommand();

            _refreshSiteIdCommandHandler.Handle(refreshSiteIdCommand);
        }
    }
}
