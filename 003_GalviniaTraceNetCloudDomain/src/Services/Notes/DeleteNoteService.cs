/*
 * Deletes a note by id and raises a NoteDeletedEvent carrying its id when the repository reports
 * the delete succeeded. Failures, including a missing note, are written to the console and
 * rethrown.
 */
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using System;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Notes;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Notes
{
    public class DeleteNoteService : IDeleteNoteService
    {
        private readonly INoteRepository _noteRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public DeleteNoteService(INoteRepository noteRepository, IDomainEventCollector domainEventCollector)
        {
            _noteRepository = noteRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void Delete(long noteId)
        {
            try
            {
                Note note = _noteRepository.GetNote(noteId);

                // The note is loaded first to confirm it exists and to take its id for the event.
                // The TraceNetCloudException thrown here also passes through the catch below and
                // is printed before it reaches the caller.
                if (note is null)
                    throw new TraceNetCloudException("Could not find the note to delete");

                // A false result from Delete raises no event and no error.
                if(_noteRepository.Delete(noteId))
                    _domainEventCollector.Collect(new NoteDeletedEvent(note.NoteId));
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
