using System;

namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    /// <summary>
    /// The filter returns true to keep an event and false to drop it from the publish on commit.
    /// </summary>
    public interface IFilterDomainEvents
    {
        /// <summary>
        /// Filters out events being published on commit.
        /// </summary>
        /// <param name="filter">
        /// A filter function to determine if the target event should be published.
        /// Set to true to include event in the publish cycle.
        /// Set to false to exclude event in th bublish cycle.
        /// </param>
        void FilterDomainEvents(Func<IDomainEvent, bool> filter);
    }
}
