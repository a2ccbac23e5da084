/*
 * On a controller-deleted event for a GenesisDuo or GenesisDuoWithLimiter controller, removes the
 * controller's external id from the Genesis Duo cache, whether it is confirmed or not.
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
    internal class GenesisDuoControllerDeletedEventSubscriber : DomainEventSubscriberBase
    {
        private static readonly object _lock = new();

        private readonly IGenesisDuoCache _genesisDuoCache;

        private readonly HashSet<string> _subscribedEventNames = new()
        {
            nameof(ControllerDeletedEvent)
        };

        public GenesisDuoControllerDeletedEventSubscriber(IGenesisDuoCache genesisDuoCache)
        {
            _genesisDuoCache = genesisDuoCache;
        }

        protected override HashSet<string> SubscribedEventNames => new(_subscribedEventNames);

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            // Skipped, not queued, when TryLock reports no lock.
            using var tryLock = new TryLock(_lock);
            if (!tryLock.HasLock)
                return;

            // A JSON "null" payload yields null and ends handling here; malformed JSON makes
            // Newtonsoft.Json throw instead.
            var full = JsonConvert.DeserializeObject<ControllerDeletedEvent>(message.Payload);
            if (full == null)
                return;

            if (full.ControllerType != DeviceType.GenesisDuo.ToString() &&
                full.ControllerType != DeviceType.GenesisDuoWithLimiter.ToString())
            {
                return;
            }

            // The id can come back as confirmed on a later reload if the database still lists the
            // controller as current.
            _genesisDuoCache.DuoDeleted(full.ControllerExternalId);
        }
    }
}
