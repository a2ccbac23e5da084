/*
 * Collects domain events into three separate queues, one each for pre-commit subscribers,
 * post-commit subscribers and the audit service, so each publisher drains its own copy
 * independently. Subscribers are indexed by the event types they declare; publishing matches an
 * event's concrete type and its interfaces against that index. Filtering and modifying work across
 * all three queues at once, so they must run before the queues are drained to affect every stage.
 */
using System.Collections.Concurrent;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Core.Domain.Events;

public class DomainEventCollector : IDomainEventCollector, IPreCommitDomainEventPublisher, IPostCommitDomainEventPublisher, IDomainEventAuditPublisher, IFilterDomainEvents, IModifyDomainEvents
{
  private readonly ILogHelper _logHelper;
  private readonly IDomainEventAuditService _domainEventAuditService;

  private readonly Dictionary<Type, List<IPreCommitDomainEventSubscriber>> _preCommitSubscriberDictionary = new();
  private readonly Dictionary<Type, List<IPostCommitDomainEventSubscriber>> _postCommitSubscriberDictionary = new();
  private readonly ConcurrentQueue<IDomainEvent> _preCommitEvents = new();
  private readonly ConcurrentQueue<IDomainEvent> _postCommitEvents = new();
  private readonly ConcurrentQueue<IDomainEvent> _auditEvents = new();

  /// <summary>
  /// A subscriber listing several types is added to the list of each; TryAdd only creates the list
  /// the first time a type is seen.
  /// </summary>
  public DomainEventCollector(ILogHelper logHelper, IEnumerable<IPreCommitDomainEventSubscriber> preCommitSubscribers, IEnumerable<IPostCommitDomainEventSubscriber> postCommitSubscribers, IDomainEventAuditService domainEventAuditService)
  {
    _logHelper = logHelper;

    foreach (var subscriber in preCommitSubscribers)
    {
      foreach (var eventType in subscriber.SupportedEventTypes)
      {
        _preCommitSubscriberDictionary.TryAdd(eventType, new List<IPreCommitDomainEventSubscriber>());

        _preCommitSubscriberDictionary[eventType].Add(subscriber);
      }
    }

    foreach (var subscriber in postCommitSubscribers)
    {
      foreach (var eventType in subscriber.SupportedEventTypes)
      {
        _postCommitSubscriberDictionary.TryAdd(eventType, new List<IPostCommitDomainEventSubscriber>());

        _postCommitSubscriberDictionary[eventType].Add(subscriber);
      }
    }

    _domainEventAuditService = domainEventAuditService; // can be null
  }

  public void Collect(IDomainEvent domainEvent)
  {
    // The same instance goes into all three queues, so a change a subscriber makes to it is
    // visible to the later stages.
    _preCommitEvents.Enqueue(domainEvent);
    _postCommitEvents.Enqueue(domainEvent);
    _auditEvents.Enqueue(domainEvent);
  }

  public void Collect(IEnumerable<IDomainEvent> domainEvents)
  {
    foreach (var domainEvent in domainEvents)
    {
      Collect(domainEvent);
    }
  }

  public void CollectDomainEvents(IDomainEntity entity)
  {
    Collect(entity.GetPendingEvents());
  }

  /// <summary>
  /// Looks only at the pre-commit queue, which is empty once pre-commit publishing has run.
  /// </summary>
  public bool ContainsEvent(Func<IDomainEvent, bool> predicate)
  {
    return _preCommitEvents.Any(predicate);
  }

  void IDomainEventAuditPublisher.PublishEvents()
  {
    // With no audit service the audit queue is left as it is.
    if (_domainEventAuditService == null)
    {
      return;
    }

    while (_auditEvents.TryDequeue(out var localEvent))
    {
      try
      {
        _domainEventAuditService.Write(localEvent);
      }
      catch (Exception ex)
      {
        // A failed write is logged and the loop goes on, so that event is dropped and the rest are
        // still written.
        _logHelper.LogException("Error in Domain Event Audit Publisher", ex);
      }
    }
  }

  void IPreCommitDomainEventPublisher.PublishEvents()
  {
    while (_preCommitEvents.TryDequeue(out var localEvent))
    {
      var typesAndInterfaces = GetTypesAndInterfaces(localEvent);

      var subscribersFoundFromTypesAndInterfaces = new List<IPreCommitDomainEventSubscriber>();

      foreach (var type in typesAndInterfaces)
      {
        _preCommitSubscriberDictionary.TryGetValue(type, out var subscribersForEvent);

        if (subscribersForEvent != null)
        {
          subscribersFoundFromTypesAndInterfaces.AddRange(subscribersForEvent);
        }
      }

      // Distinct makes a subscriber registered for both the concrete type and an interface of it
      // run once per event. A subscriber exception is not caught here, so it stops the loop and
      // leaves later events queued.
      subscribersFoundFromTypesAndInterfaces
        .Distinct()
        .ToList()
        .ForEach(s => s.Handle(localEvent));
    }
  }

  void IPostCommitDomainEventPublisher.PublishEvents()
  {
    while (_postCommitEvents.TryDequeue(out var localEvent))
    {
      var typesAndInterfaces = GetTypesAndInterfaces(localEvent);

      var subscribersFoundFromTypesAndInterfaces = new List<IPostCommitDomainEventSubscriber>();

      foreach (var type in typesAndInterfaces)
      {
        _postCommitSubscriberDictionary.TryGetValue(type, out var subscribersForEvent);

        if (subscribersForEvent != null)
        {
          subscribersFoundFromTypesAndInterfaces.AddRange(subscribersForEvent);
        }
      }

      // Unlike pre-commit, each subscriber's failure is logged and swallowed, so every matching
      // subscriber still gets every event.
      subscribersFoundFromTypesAndInterfaces
        .Distinct()
        .ToList()
        .ForEach(s => TryHandleEvent(localEvent, s, out _));
    }
  }

  private bool TryHandleEvent(IDomainEvent domainEvent, IPostCommitDomainEventSubscriber subscriber, out Exception? ex)
  {
    try
    {
      subscriber.Handle(domainEvent);
      ex = null;
      return true;
    }
    catch (Exception ex1)
    {
      _logHelper.LogException($"{subscriber.GetType().Name} Post-Commit: Subscriber failed", ex1);
      ex = ex1;
      return false;
    }
  }
  
  private static IEnumerable<Type> GetTypesAndInterfaces(IDomainEvent localEvent)
  {
    var eventType = localEvent.GetType();
    // Base classes are not included: a subscriber for a base event class gets only events whose
    // runtime type is that class, while one for IDomainEvent gets every event.
    return new List<Type> { eventType }.Union(eventType.GetInterfaces());
  }

  public void FilterDomainEvents(Func<IDomainEvent, bool> filter)
  {
    FilterDomainEvents(_preCommitEvents, filter);
    FilterDomainEvents(_postCommitEvents, filter);
    FilterDomainEvents(_auditEvents, filter);
  }

  private void FilterDomainEvents(ConcurrentQueue<IDomainEvent> queue, Func<IDomainEvent, bool> removeEventsFunc)
  {
    var domainEventsToPutBackIn = new List<IDomainEvent>();

    while (queue.TryDequeue(out var localEvent))
    {
      try
      {
        // True means drop; an event whose filter throws is logged and not put back either.
        var removeFromQueue = removeEventsFunc(localEvent);
        if (!removeFromQueue)
        {
          domainEventsToPutBackIn.Add(localEvent);
        }
      }
      catch (Exception ex)
      {
        _logHelper.LogException("Error in Domain Event Filter", ex);
      }
    }

    // NOTE: We can not just put the events back in. Otherwise this just caused an infinite loop.
    domainEventsToPutBackIn
      .ForEach(queue.Enqueue);
  }

  public void ModifyDomainEvents(Action<IDomainEvent> modifyAction)
  {
    ModifyDomainEvents(_preCommitEvents, modifyAction);
    ModifyDomainEvents(_postCommitEvents, modifyAction);
    ModifyDomainEvents(_auditEvents, modifyAction);
  }
    
  private void ModifyDomainEvents(ConcurrentQueue<IDomainEvent> queue, Action<IDomainEvent> modifyAction)
  {
    var domainEventsToPutBackIn = new List<IDomainEvent>();

    while (queue.TryDequeue(out var localEvent))
    {
      try
      {
        // Actions change the event object in place; one that throws is logged and that event is
        // not put back.
        modifyAction(localEvent);
        domainEventsToPutBackIn.Add(localEvent);
      }
      catch (Exception ex)
      {
        _logHelper.LogException("Error in Domain Modification Filter", ex);
      }
    }

    // NOTE: We can not just put the events back in. Otherwise this just caused an infinite loop.
    domainEventsToPutBackIn
      .ForEach(queue.Enqueue);
  }
}
