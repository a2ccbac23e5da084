/*
 * Removes a note from a system snapshot by note id. The snapshot is loaded and RemoveExistingNote
 * is applied. The pending events go to the domain event collector and then to the repository's
 * ProcessEvents, with no call to a note repository.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class SystemSnapshotRemoveNoteService : ISystemSnapshotRemoveNoteService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public SystemSnapshotRemoveNoteService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void RemoveNoteFromSystemSnapshot(Guid snapshotId, long noteId)
    {
        var existingSystemSnapshot = _systemSnapshotRepository.GetById(snapshotId);

        // No note lookup runs first, so how an unknown noteId is handled is left to
        // RemoveExistingNote.
        existingSystemSnapshot.RemoveExistingNote(noteId);
        var snapshotEvents = existingSystemSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
