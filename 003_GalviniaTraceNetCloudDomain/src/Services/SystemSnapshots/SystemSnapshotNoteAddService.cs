/*
 * Adds a note to a system snapshot under a note id chosen by the caller. The snapshot is loaded by
 * id and AddNewNote is applied. The pending events then go to the domain event collector and then
 * to the repository's ProcessEvents; the note repository is not used.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class SystemSnapshotNoteAddService : ISystemSnapshotNoteAddService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public SystemSnapshotNoteAddService(ISystemSnapshotRepository systemSnapshotRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void AddNoteToSystemSnapshot(long noteId, Guid snapshotId, string noteText)
    {
        var existingSystemSnapshot = _systemSnapshotRepository.GetById(snapshotId);

        // noteId is passed as given, and this method does not check it against existing notes.
        existingSystemSnapshot.AddNewNote(noteId, noteText);
        var snapshotEvents = existingSystemSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
