/*
 * Deletes a note by its numeric id. It logs the id, then hands it to the delete service. Like the
 * other note handlers, it borrows the log helper from the shared base dependencies instead of
 * taking one as its own constructor parameter.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Notes
{
    public class DeleteNoteCommandHandler : TransactedCommandHandlerBase<DeleteNoteCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IDeleteNoteService _deleteNoteService;

        public DeleteNoteCommandHandler(
            IDeleteNoteService deleteNoteService,
            ITransactedCommandHandlerDependencies baseDependencies)
            : base(baseDependencies)
        {
            _logHelper = baseDependencies.LogHelper;
            _deleteNoteService = deleteNoteService;
        }

        protected override void HandleInternal(DeleteNoteCommand command)
        {
            // Logging comes before the call, so the note id is recorded even if the delete throws.
            _logHelper.Log($"[DeleteNoteCommand] NoteId: {command.NoteId}");
            // Only the note id is passed; the service locates and removes the note.
            _deleteNoteService.Delete(command.NoteId);
        }
    }
}
