/*
 * Applies alarm state updates from domain event messages. The JSON payload is deserialized to an
 * AlarmStateUpdatedEvent and passed to the alarm event repository inside a unit of work, which is
 * then committed. SubscribedEventNames holds the one event name this subscriber accepts.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.OpcServer.Domain.Events;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;
using Galvinia.TraceNetCloud.OpcServer.Domain.Repositories;

namespace Galvinia.TraceNetCloud.OpcServer.DomainEventSubscribers;

internal class AlarmStateUpdatedDomainEventMessageSubscriber : Util.Subscribers.DomainEventSubscriberBase
{
    private readonly IUnitOfWorkFactory _unitOfWorkFactory;
    private readonly IAlarmEventRepository _alarmEventRepository;
    private readonly HashSet<string> _subscribedEventNames = new HashSet<string>()
    {
        nameof(AlarmStateUpdatedEvent)
    };

    public AlarmStateUpdatedDomainEventMessageSubscriber(
        IUnitOfWorkFactory unitOfWorkFactory
        , IAlarmEventRepository alarmEventRepository)
    {
        _unitOfWorkFactory = unitOfWorkFactory;
        _alarmEventRepository = alarmEventRepository;
    }

    /// <summary>
    /// ToHashSet builds a fresh copy on every read, so a caller that modifies the result leaves the
    /// field unchanged.
    /// </summary>
    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        using (var unitOfWork = _unitOfWorkFactory.Create())
        {
            var alarmStateUpdatedEvent =
                JsonConvert.DeserializeObject<AlarmStateUpdatedEvent>(message.Payload);
            _alarmEventRepository.ProcessEvent(alarmStateUpdatedEvent);
            // Reached only if deserialization and ProcessEvent both succeed; an exception skips
            // it, while the using block still disposes the unit of work.
            unitOfWork.Commit();
        }
    }
}
