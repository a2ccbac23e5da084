namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    /// <summary>
    /// The post-commit and pre-commit publishers have the same shape, and their type is what tells
    /// them apart.
    /// </summary>
    public interface IPostCommitDomainEventPublisher
    {
        /// <summary>
        /// Publishes all events registered to the <see cref="IDomainEventCollector"/> instance.
        /// </summary>
        void PublishEvents();
    }
}
