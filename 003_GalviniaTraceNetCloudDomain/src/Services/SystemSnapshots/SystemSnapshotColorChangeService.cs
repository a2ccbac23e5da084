/*
 * Changes a system snapshot's color. The snapshot is loaded by id, ChangeColor is applied, and its
 * pending events go first to the domain event collector and then to the repository's
 * ProcessEvents. There is no separate update call, so the change reaches the repository only as
 * events.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class SystemSnapshotColorChangeService : ISystemSnapshotColorChangeService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public SystemSnapshotColorChangeService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void ChangeSystemSnapshotColor(Guid snapshotId, string color)
    {
        var existingSystemSnapshot = _systemSnapshotRepository.GetById(snapshotId);

        // The color string is passed through unchanged.
        existingSystemSnapshot.ChangeColor(color);
        var snapshotEvents = existingSystemSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
