/*
 * Renames a system snapshot. The snapshot is loaded by id, Rename is applied, and the pending
 * events go first to the domain event collector and then to the repository's ProcessEvents, which
 * is the only write path used.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class SystemSnapshotRenameService : ISystemSnapshotRenameService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public SystemSnapshotRenameService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void RenameSystemSnapshot(Guid snapshotId, string newSnapshotName)
    {
        var existingSystemSnapshot = _systemSnapshotRepository.GetById(snapshotId);

        // The new name is passed through unchanged, and this service does no checks of its own.
        existingSystemSnapshot.Rename(newSnapshotName);
        var snapshotEvents = existingSystemSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
