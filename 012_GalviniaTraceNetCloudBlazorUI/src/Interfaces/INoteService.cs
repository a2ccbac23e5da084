/*
 * Adds, updates and deletes notes through parameter objects, and reads a device's notes as one
 * view.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Views;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface INoteService
{
    void AddNote(AddNote addNote);
    void UpdateNote(UpdateNote updateNote);
    void DeleteNote(DeleteNote deleteNote);

    DeviceNotesView GetNotesByDevice(Guid deviceId);
}
