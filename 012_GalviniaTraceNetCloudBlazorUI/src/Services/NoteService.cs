/*
 * Checks note requests from the UI, builds command or query objects from them, and passes these to
 * the injected handlers. Add, update and delete throw TraceNetCloudException on bad input before
 * any handler runs. Reading notes never throws on an empty device id and returns an empty view
 * instead. The service keeps no state beyond its handlers, so its methods can be called in any
 * order.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public class NoteService : INoteService
{
    private readonly ICommandHandlerInvoker<AddNoteCommand> _addNotesCommandHandler;
    private readonly ICommandHandlerInvoker<UpdateNoteCommand> _updateNoteCommandHandler;
    private readonly ICommandHandlerInvoker<DeleteNoteCommand> _deleteNoteCommandHandler;
    private readonly IQueryHandler<GetDeviceNotesQuery, DeviceNotesView> _getDeviceNotesQueryHandler;

    public NoteService(ICommandHandlerInvoker<AddNoteCommand> addNotesCommandHandler,
        ICommandHandlerInvoker<UpdateNoteCommand> updateNoteCommandHandler,
        ICommandHandlerInvoker<DeleteNoteCommand> deleteNoteCommandHandler,
        IQueryHandler<GetDeviceNotesQuery, DeviceNotesView> getDeviceNotesQueryHandler)
    {
        _addNotesCommandHandler = addNotesCommandHandler;
        _updateNoteCommandHandler = updateNoteCommandHandler;
        _deleteNoteCommandHandler = deleteNoteCommandHandler;
        _getDeviceNotesQueryHandler = getDeviceNotesQueryHandler;
    }

    public void AddNote(AddNote addNote)
    {
        // Only the note text is checked here; DeviceId goes into the command unchanged.
        if (string.IsNullOrWhiteSpace(addNote.NoteText))
        {
            throw new TraceNetCloudException("Invalid input parameters");
        }

        var command = new AddNoteCommand(addNote.DeviceId, addNote.NoteText);
        _addNotesCommandHandler.Handle(command);
    }

    public void DeleteNote(DeleteNote deleteNote)
    {
        // Ids of zero or below are rejected, so a note id must be positive to reach the delete
        // handler.
        if (deleteNote.NoteId <= 0)
        {
            throw new TraceNetCloudException("Invalid input parameters");
        }

        var command = new DeleteNoteCommand(deleteNote.NoteId);
        _deleteNoteCommandHandler.Handle(command);
    }

    public DeviceNotesView GetNotesByDevice(Guid deviceId)
    {
        // An empty device id skips the query and yields an empty view, and a null handler result
        // is replaced the same way, so callers always get a non-null view.
        if (deviceId == Guid.Empty)
        {
            return new DeviceNotesView();
        }

        var query = new GetDeviceNotesQuery {DeviceId = deviceId};
        return _getDeviceNotesQueryHandler.Handle(query) ?? new DeviceNotesView();
    }

    public void UpdateNote(UpdateNote updateNote)
    {
        // Both checks must pass; for example NoteId 7 with text " " still throws.
        if (updateNote.NoteId <= 0 || string.IsNullOrWhiteSpace(updateNote.NoteText))
        {
            throw new TraceNetCloudException("Invalid input parameters");
        }

        var command = new UpdateNoteCommand(updateNote.NoteId, updateNote.DeviceId, updateNote.NoteText);
        _updateNoteCommandHandler.Handle(command);
    }
}
