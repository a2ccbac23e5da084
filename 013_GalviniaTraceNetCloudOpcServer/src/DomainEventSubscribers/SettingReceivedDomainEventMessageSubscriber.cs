/*
 * Applies setting changes from domain event messages. The overridden Handle picks messages by
 * type-name suffix. HandleInternal then deserializes the payload to a SettingChangedEvent, passes
 * it to the setting repository and commits the surrounding unit of work.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;
using Galvinia.TraceNetCloud.OpcServer.Domain.Repositories;
using Galvinia.TraceNetCloud.OpcServer.Domain.Events;

namespace Galvinia.TraceNetCloud.OpcServer.DomainEventSubscribers;

internal class SettingReceivedDomainEventMessageSubscriber : Util.Subscribers.DomainEventSubscriberBase
{
    private readonly IUnitOfWorkFactory _unitOfWorkFactory;
    private readonly ISettingRepository _settingRepository;
    
    private readonly HashSet<string> _subscribedEventNames = new HashSet<string>()
    {
        nameof(SettingChangedEvent)
    };

    public SettingReceivedDomainEventMessageSubscriber(
        IUnitOfWorkFactory unitOfWorkFactory
        , ISettingRepository settingRepository)
    {
        _unitOfWorkFactory = unitOfWorkFactory;
        _settingRepository = settingRepository;
    }

    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        using (var unitOfWork = _unitOfWorkFactory.Create())
        {
            var settingChangedEvent =
                JsonConvert.DeserializeObject<SettingChangedEvent>(message.Payload);
            _settingRepository.ProcessEvent(settingChangedEvent);
            // Runs only after ProcessEvent returns; if an exception is thrown, the commit is left
            // out and the unit of work is just disposed.
            unitOfWork.Commit();
        }
    }

    public override void Handle(GenesisServerDomainEventMessageV1 message)
    {
        // Matches by suffix, so an ObjectTypeName such as "Events.SettingChangedEvent" qualifies.
        // ObjectTypeName must not be null here, because EndsWith is called on it.
        if (SubscribedEventNames.Any(settingName => message.ObjectTypeName.EndsWith(settingName)))
        {
            HandleInternal(message);
        }
    }
}
