/*
 * Clears the alarm state cache for a circuit when a CircuitDeletedEvent arrives. The payload is
 * deserialized, and a null event or a blank ExternalId is ignored. Otherwise every cache entry for
 * that external id is removed.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.AlarmReceiver.Definitions;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Subscribers;

namespace Galvinia.TraceNetCloud.SettingReceiver.DomainEventSubscribers
{
    internal class CircuitDeletedEventSubscriber : DomainEventSubscriberBase
    {
        private readonly IAlarmStateCache _alarmCache;

        public CircuitDeletedEventSubscriber(IAlarmStateCache alarmCache)
        {
            _alarmCache = alarmCache;
        }

        private static readonly object _lock = new object();
        private readonly HashSet<string> _subscribedEventNames = new HashSet<string> { "CircuitDeletedEvent" };
        /// <summary>
        /// Each read returns a new set, so the subscribed names cannot be altered through this
        /// property.
        /// </summary>
        protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

        protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
        {
            var data = JsonConvert.DeserializeObject<CircuitDeletedEvent>(message.Payload);

            // Whitespace-only ids count as blank, so " " removes nothing.
            if (data is null || string.IsNullOrWhiteSpace(data.ExternalId))
                return;

            _alarmCache.RemoveEntriesForDevice(data.ExternalId);
        }
    }
}
