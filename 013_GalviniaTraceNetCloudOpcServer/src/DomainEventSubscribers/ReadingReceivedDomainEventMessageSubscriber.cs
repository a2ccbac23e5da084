/*
 * Stores incoming readings: a domain event message's JSON payload becomes a ReadingReceivedEvent,
 * the reading repository processes it, and the unit of work created around both is committed. The
 * name set holds only ReadingReceivedEvent.
 */
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.OpcServer.Domain.Repositories;
using Galvinia.TraceNetCloud.OpcServer.Domain.Events;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.DomainEventSubscribers;

internal class ReadingReceivedDomainEventMessageSubscriber : Util.Subscribers.DomainEventSubscriberBase
{
    private readonly IUnitOfWorkFactory _unitOfWorkFactory;
    private readonly IReadingRepository _readingRepository;
    
    private readonly HashSet<string> _subscribedEventNames = new HashSet<string>()
    {
        nameof(ReadingReceivedEvent)
    };

    public ReadingReceivedDomainEventMessageSubscriber(
        IUnitOfWorkFactory unitOfWorkFactory
        , IReadingRepository readingRepository)
    {
        _unitOfWorkFactory = unitOfWorkFactory;
        _readingRepository = readingRepository;
    }

    /// <summary>
    /// A new set is built on each access, so the private field cannot be changed through this
    /// property.
    /// </summary>
    protected override HashSet<string> SubscribedEventNames => _subscribedEventNames.ToHashSet();

    protected override void HandleInternal(GenesisServerDomainEventMessageV1 message)
    {
        using (var unitOfWork = _unitOfWorkFactory.Create())
        {
            var readingReceivedEvent =
                JsonConvert.DeserializeObject<ReadingReceivedEvent>(message.Payload);
            _readingRepository.ProcessEvent(readingReceivedEvent);
            // Skipped when deserialization or ProcessEvent throws; the using block still disposes
            // the unit of work.
            unitOfWork.Commit();
        }
    }
}
