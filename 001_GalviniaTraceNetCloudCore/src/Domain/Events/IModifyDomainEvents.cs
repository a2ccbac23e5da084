using System;

namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    /// <summary>
    /// modifyAction is applied to each event pending publication on commit. It returns nothing, so
    /// it can change an event but cannot remove it.
    /// </summary>
    public interface IModifyDomainEvents
    {
        /// <summary>
        /// Modifies events being published on commit.
        /// </summary>
        /// <param name="modifyAction"></param>
        void ModifyDomainEvents(Action<IDomainEvent> modifyAction);
    }
}
