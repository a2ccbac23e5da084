/*
 * Creates a note for a device, inserts it and collects its pending events. Any exception from
 * creation, insert or collection is written to the console and rethrown with throw;. That keeps
 * the original stack trace, so callers still see the failure.
 */
using Galvinia.TraceNetCloud.Domain.Repositories;
using System;
using Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Notes
{
    public class AddNoteService : IAddNoteService
    {
        private readonly INoteRepository _noteRepository;
        private readonly IDomainEventCollector _domainEventCollector;

        public AddNoteService(INoteRepository noteRepository, IDomainEventCollector domainEventCollector)
        {
            _noteRepository = noteRepository;
            _domainEventCollector = domainEventCollector;
        }

        public void CreateNewNote(Guid deviceId, string noteText)
        {
            try
            {
                var note = Note.CreateNew(deviceId, noteText);
                _noteRepository.Insert(note);
                // Events are collected only after the insert succeeds.
                _domainEventCollector.Collect(note.GetPendingEvents());
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
