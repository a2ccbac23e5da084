/*
 * On a controller-created event for a GenesisDuo or GenesisDuoWithLimiter controller, records the
 * controller's external id in the Genesis Duo cache as confirmed. Events that arrive while another
 * instance is handling one are skipped, and null payloads and other controller types are ignored.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.DeviceReceiver.DomainEventSubscribers
{
    internal class GenesisDuoControllerCreatedEventSubscriber : DomainEventSubscriberBase
    {
        /// <summary>
        /// Separate from the lock in ControllerCreatedEventSubscriber, so both subscribers can
        /// handle the same event at once.
        /// </summary>
        private static readonly object _lock = new();

        private readonly IGenesisDuoCache _genesisDuoCache;

        private readonly HashSet<string> _subscribedEventNames = new()
        {
            nameof(ControllerCreatedEvent)
        };

        public GenesisDuoControllerCreatedEventSubscriber(IGenesisDuoCache genesisDuoCache)
        {
            _genesisDuoCache = genesisDuoCache;
        }

        protected override HashSet<string> SubscribedEventNames => new(_subscribedEventNames);

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            using var tryLock = new TryLock(_lock);
            if (!tryLock.HasLock)
                return;

            var full = JsonConvert.DeserializeObject<ControllerCreatedEvent>(message.Payload);
            if (full == null)
                return;

            if (full.ControllerType != DeviceType.GenesisDuo.ToString() &&
                full.ControllerType != DeviceType.GenesisDuoWithLimiter.ToString())
            {
                return;
            }

            // AddGenesisDuoId uses TryAdd, so an id already present as unconfirmed stays
            // unconfirmed; RejectGenesisDuoId can still remove it until a reload or
            // ConfirmGenesisDuoId sets it to true.
            _genesisDuoCache.AddGenesisDuoId(full.ExternalId, true);
        }
    }
}
