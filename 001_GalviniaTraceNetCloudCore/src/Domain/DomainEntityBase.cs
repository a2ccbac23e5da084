/*
 * Base for entities that record domain events in a private list as they change; subclasses add
 * events through the Raise methods, and callers read them, optionally together with those of child
 * entities, through GetPendingEvents.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Core.Domain;

public abstract class DomainEntityBase : IDomainEntity
{
  private readonly List<IDomainEvent> _domainEvents = [];

  protected virtual void RaiseEvent<T>(T domainEvent) where T : IDomainEvent
  {
    _domainEvents.Add(domainEvent);
  }

  protected virtual void RaiseEvents<T>(IEnumerable<T> domainEvents) where T : IDomainEvent
  {
    foreach (var domainEvent in domainEvents)
    {
      _domainEvents.Add(domainEvent);
    }
  }

  /// <summary>
  /// The is T test also removes events of types derived from or implementing T, so at most one
  /// event assignable to T remains.
  /// </summary>
  protected virtual void RaiseOrReplaceEvent<T>(T domainEvent) where T : IDomainEvent
  {
    _domainEvents.RemoveAll(e => e is T);

    RaiseEvent(domainEvent);
  }

  public virtual IEnumerable<IDomainEvent> GetPendingEvents(bool getChildEvents = false)
  {
    var eventList = new List<IDomainEvent>(_domainEvents);

    if (!getChildEvents) {
      return eventList;
    }
        
    // Recursively look through properties that may contain entities
    var childEntityQuery = GetType().GetProperties().Where(prop => typeof(IDomainEntity).IsAssignableFrom(prop.PropertyType));
    foreach (var prop in childEntityQuery)
    {
      var childEntity = prop.GetValue(this) as IDomainEntity;
      if (childEntity == null)
      {
        continue;
      }

      eventList.AddRange(childEntity.GetPendingEvents(getChildEvents));
    }

    return eventList;
  }
    
  /// <summary>
  /// Counts only this entity's own events, since getChildEvents is false here.
  /// </summary>
  public bool HasChanges => GetPendingEvents().Any();
}
