namespace Galvinia.TraceNetCloud.Core.Domain.Events
{
    public interface IPreCommitDomainEventPublisher
    {
        /// <summary>
        /// Publishes all events registered to the <see cref="IDomainEventCollector"/> instance.
        /// </summary>
        void PublishEvents();
    }
}
