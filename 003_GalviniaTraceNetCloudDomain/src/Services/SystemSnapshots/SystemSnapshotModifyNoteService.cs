/*
 * Replaces the text of an existing note on a system snapshot. The snapshot is loaded first, then
 * the note is loaded by its id from the note repository, and a missing note stops the call with an
 * exception. After ReplaceExistingNote, the snapshot's pending events go to the domain event
 * collector and then to ProcessEvents.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots;

public class SystemSnapshotModifyNoteService : ISystemSnapshotModifyNoteService
{
    private readonly ISystemSnapshotRepository _systemSnapshotRepository;
    private readonly INoteRepository _noteRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public SystemSnapshotModifyNoteService(ISystemSnapshotRepository systemSnapshotRepository, INoteRepository noteRepository, IDomainEventCollector domainEventCollector)
    {
        _systemSnapshotRepository = systemSnapshotRepository;
        _noteRepository = noteRepository;
        _domainEventCollector = domainEventCollector;
    }

    public void ModifyExistingNote(Guid snapshotId, long noteId, string noteText)
    {
        var existingSystemSnapshot = _systemSnapshotRepository.GetById(snapshotId);

        // The note is looked up by noteId alone, not through the snapshot.
        var noteToModify = _noteRepository.GetNote(noteId);
        if (noteToModify == null)
        {
            // A plain System.Exception is thrown here, before the snapshot is changed or any
            // events are collected.
            throw new Exception("Non existent note to modify");
        }
        existingSystemSnapshot.ReplaceExistingNote(noteToModify, noteText);
        var snapshotEvents = existingSystemSnapshot.GetPendingEvents(false);
        _domainEventCollector.Collect(snapshotEvents);
        _systemSnapshotRepository.ProcessEvents(snapshotEvents);
    }
}
