/*
 * Creates a system snapshot from the given id, name, timestamp, icon, color and notes. No
 * repository insert is made. The new snapshot's pending events go first to the domain event
 * collector and then to the repository's ProcessEvents, which is the only way the snapshot reaches
 * the repository here.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class CreateSystemSnapshotService : ICreateSystemSnapshotService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public CreateSystemSnapshotService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void AddSystemSnapshot(Guid snapshotId, string snapshotName, DateTimeOffset timestamp, string icon, string color, IList<string> notes)
    {
        // The caller supplies the snapshot id.
        var newSnapshot = SystemSnapshot.CreateNew(snapshotId, snapshotName, timestamp, icon, color, notes);
        var snapshotEvents = newSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
