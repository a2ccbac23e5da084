/*
 * Moves a system snapshot to a new timestamp. The snapshot is loaded by id, ChangeTimestamp is
 * applied, and the pending events go to the domain event collector and then to the repository's
 * ProcessEvents, with no separate update call.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class SystemSnapshotTimestampChangeService : ISystemSnapshotTimestampChangeService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public SystemSnapshotTimestampChangeService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void ChangeSystemSnapshotTimestamp(Guid snapshotId, DateTimeOffset timestamp)
    {
        var existingSystemSnapshot = _systemSnapshotRepository.GetById(snapshotId);

        // The DateTimeOffset is passed with its offset as supplied, and this service does not
        // convert it to UTC.
        existingSystemSnapshot.ChangeTimestamp(timestamp);
        var snapshotEvents = existingSystemSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
