using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;

namespace Galvinia.TraceNetCloud.Domain.Interfaces;

/// <summary>
/// A domain repository is responsible for retrieving and storing aggregate roots. An aggregate
/// roots correspond to a top level entity in a particular aggregate and is the only object that
/// is exposed to other domains.
/// </summary>
public interface IDomainRepository<T> where T : IDomainEntity
{
    /// <summary>
    /// With loadChildren false, only the root entity is loaded and child collections may be empty.
    /// </summary>
    T GetById(Guid entityId, bool loadChildren = true);

    /// <summary>
    /// Name lookup returns one entity, so names are expected to be unique per repository.
    /// </summary>
    T GetByName(string entityName);
    IEnumerable<T> GetAll();

    /// <summary>
    /// Process the collection of DomainEvents through internal logic. These DomainEvents
    /// are produced by the DomainEntity and the keen observant reader will notice it belongs to the shared kernel. Hence
    /// the DomainRepository handles it rather than the other runtime layers or worse any external agents.
    /// E.g. if the event corresponds to an insertion, under a particular aggregate implementation it might extract its payload
    /// and create the entity against the DB, unless it's an update in which case it will try to update the existing execution state.
    /// </summary>
    /// <param name="domainEvents"></param>
    void ProcessEvents(IEnumerable<IDomainEvent> domainEvents);
    
    /// <summary>
    /// Insert and Update act on the entity directly, apart from event processing through
    /// ProcessEvents.
    /// </summary>
    void Insert(T newEntity);
    void Update(T entity);
    /// <summary>
    /// Returns whether an entity was removed, so an unknown id does not count as an error.
    /// </summary>
    bool Delete(Guid entityId);
}
