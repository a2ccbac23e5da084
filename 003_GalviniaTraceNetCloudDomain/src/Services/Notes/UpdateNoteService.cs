/*
 * Changes a note's text and saves it, with its pending events, only when the note reports a
 * change. A missing note throws TraceNetCloudException, and every exception is written to the
 * console and rethrown.
 */
using Galvinia.TraceNetCloud.Domain.Repositories;
using System;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Services.Notes
{
    public class UpdateNoteService : IUpdateNoteService
    {
        private readonly INoteRepository _noteRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public UpdateNoteService(INoteRepository noteRepository, IDomainEventCollector domainEventCollector)
        {
            _noteRepository = noteRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void UpdateNote(long noteId, Guid deviceId, string noteText)
        {
            try
            {
                var note = _noteRepository.GetNote(noteId);

                if (note is null)
                    throw new TraceNetCloudException("Could not find the note to update");

                note.UpdateNoteText(noteText);

                // When UpdateNoteText leaves HasChanges false, no repository write happens and no
                // events are collected.
                if (note.HasChanges)
                {
                    _noteRepository.Update(note);
                    _domainEventCollector.Collect(note.GetPendingEvents());
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
