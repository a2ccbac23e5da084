/*
 * Handles controller-created domain events by forcing the device id cache and the device
 * registration cache to reload. This makes a new GenesisDuo or GenesisDuoWithLimiter controller
 * known before the next timed refresh. Payloads that deserialise to null and other controller
 * types are ignored.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.DeviceReceiver.DomainEventSubscribers
{
    internal class ControllerCreatedEventSubscriber : DomainEventSubscriberBase
    {
        /// <summary>
        /// Static, so the lock is shared by every instance of this subscriber.
        /// </summary>
        private static readonly object _lock = new();

        private readonly IDeviceIdCache _deviceIdCache;
        private readonly IDeviceRegistrationCache _deviceRegistrationCache;

        private readonly HashSet<string> _subscribedEventNames = new()
        {
            nameof(ControllerCreatedEvent)
        };

        public ControllerCreatedEventSubscriber(IDeviceIdCache deviceIdCache, IDeviceRegistrationCache deviceRegistrationCache)
        {
            _deviceIdCache = deviceIdCache;
            _deviceRegistrationCache = deviceRegistrationCache;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change this subscriber's set.
        /// </summary>
        protected override HashSet<string> SubscribedEventNames => new(_subscribedEventNames);

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            // If TryLock reports that it did not get the lock, the event is skipped rather than
            // waited for.
            using var tryLock = new TryLock(_lock);
            if (!tryLock.HasLock)
                return;

            var full = JsonConvert.DeserializeObject<ControllerCreatedEvent>(message.Payload);
            if (full == null)
                return;

            // Compared with the enum member names as strings, so the match is exact and
            // case-sensitive.
            if (full.ControllerType != DeviceType.GenesisDuo.ToString() &&
                full.ControllerType != DeviceType.GenesisDuoWithLimiter.ToString())
            {
                return;
            }

            // Both reloads run synchronously on the handling thread while the lock is held.
            _deviceIdCache.ForceRefresh();
            _deviceRegistrationCache.ForceRefresh();
        }
    }
}
