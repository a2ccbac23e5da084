using System.Collections.Generic;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Core.Domain
{
    /// <summary>
    /// HasChanges also reports true for an entity that is new but otherwise unmodified.
    /// </summary>
    public interface IDomainEntity
    {
        /// <summary>
        /// indicates if the model is either new or has some pending changes.
        /// </summary>
        bool HasChanges { get; }

        /// <summary>
        /// Gets the events that are pending publishing.
        /// </summary>
        /// <param name="getChildEvents">
        /// <para>
        /// A rule of thumb is to return child events when returning events for an aggregate root.
        /// </para>
        /// <para>
        /// And return only entity specific events for all other entities.
        /// </para>
        /// <para>
        /// Advanced usage of this property is up to the implementation to decide.
        /// </para>
        /// </param>
        /// <returns>A list of events pending publishing.</returns>
        IEnumerable<IDomainEvent> GetPendingEvents(bool getChildEvents = false);
    }


}
