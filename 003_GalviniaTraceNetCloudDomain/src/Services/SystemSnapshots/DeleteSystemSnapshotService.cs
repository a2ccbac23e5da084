/*
 * Deletes a system snapshot by loading it and calling its DeleteAction. The resulting pending
 * events go to the domain event collector and then to the repository's ProcessEvents. No direct
 * delete call is made on the repository.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class DeleteSystemSnapshotService : IDeleteSystemSnapshotService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public DeleteSystemSnapshotService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void DeleteSystemSnapshot(Guid snapshotId)
    {
        var systemSnapshot = _systemSnapshotRepository.GetById(snapshotId);
        systemSnapshot.DeleteAction();
        var snapshotEvents = systemSnapshot.GetPendingEvents(false);
        // The same event sequence goes to the collector and then to the repository, in that order.
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
