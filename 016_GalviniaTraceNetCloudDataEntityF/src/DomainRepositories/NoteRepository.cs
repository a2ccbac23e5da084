/*
 * Maps note rows from the Entity Framework context to domain Note objects and back, using whatever
 * context the injected provider reports as current at each call. Delete, Insert and Update each
 * call SaveChanges at once. The read methods build new Note values from the row fields.
 * GetNotesForDevice returns an unexecuted query, so it reaches the database only when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories;

public class NoteRepository : INoteRepository
{
    private readonly IEfContextProvider _contextProvider;

    public NoteRepository(IEfContextProvider contextProvider)
    {
        _contextProvider = contextProvider;
    }

    public bool Delete(long noteId)
    {
        var context = _contextProvider.CurrentContext;

        // If no row has this id, the method returns false without saving anything.
        var dataModel = context.Notes.FirstOrDefault(i => i.NoteId == noteId);

        if (dataModel == null)
            return false;

        // Setting the entry to Deleted and calling Remove both mark this row for deletion, and
        // SaveChanges then issues the delete.
        context.Entry(dataModel).State = EntityState.Deleted;
        context.Notes.Remove(dataModel);

        context.SaveChanges();

        return true;
    }

    public IEnumerable<Note> GetNotesForDevice(Guid deviceId)
    {
        // The context is captured now, but the filter and projection run only when the caller
        // enumerates the result.
        return
            _contextProvider.CurrentContext.Notes.Where(i => i.DeviceId.Equals(deviceId))
                .Select(i => new Note(i.NoteId, i.DeviceId, i.NoteText));
    }

    public Note GetNote(long noteId)
    {
        var context = _contextProvider.CurrentContext;

        // This uses two queries, an existence check and then First, and returns null when no row
        // matches.
        if (!context.Notes.Any(n => n.NoteId.Equals(noteId)))
            return null;

        var note = context.Notes.First(i => i.NoteId.Equals(noteId));

        return new Note(note.NoteId, note.DeviceId, note.NoteText);
    }

    public void Insert(Note newNote)
    {
        var context = _contextProvider.CurrentContext;

        // NoteId is left unset here, and newNote is not given the id of the saved row.
        var dataModel = new NotesEF
        {
            DeviceId = newNote.DeviceId,
            NoteText = newNote.NoteText
        };

        context.Notes.Add(dataModel);

        context.SaveChanges();
    }

    public void Update(Note currentNote)
    {
        if (currentNote == null)
        {
            throw new ArgumentNullException("currentNote");
        }

        // Notes with no pending changes return without touching the database.
        if (currentNote.HasChanges == false)
        {
            return;
        }

        var context = _contextProvider.CurrentContext;

        var dataModel = context.Notes.FirstOrDefault(i => i.NoteId == currentNote.NoteId);

        // If no row has this id, the update does nothing. Only NoteText is copied, so DeviceId is
        // never changed.
        if (dataModel != null)
        {
            dataModel.NoteText = currentNote.NoteText;

            context.Entry<NotesEF>(dataModel).State = EntityState.Modified;

            context.SaveChanges();
        }
    }
}
