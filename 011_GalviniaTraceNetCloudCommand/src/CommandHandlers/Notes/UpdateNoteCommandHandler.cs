/*
 * Updates an existing note. It logs the device id, then passes the note id, device id and new text
 * to the update service. The log helper is borrowed from the shared base dependencies, as in the
 * add and delete note handlers.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Notes
{
    public class UpdateNoteCommandHandler : TransactedCommandHandlerBase<UpdateNoteCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IUpdateNoteService _updateNoteService;

        public UpdateNoteCommandHandler(
            IUpdateNoteService updateNoteService,
            ITransactedCommandHandlerDependencies baseDependencies)
            : base(baseDependencies)
        {
            _logHelper = baseDependencies.LogHelper;
            _updateNoteService = updateNoteService;
        }

        protected override void HandleInternal(UpdateNoteCommand command)
        {
            // The device id is logged here, not the note id, so this line alone does not show
            // which note was changed.
            _logHelper.Log($"[UpdateNoteCommand] DeviceId: {command.DeviceId}");
            // The arguments go in the order note id, device id, text, matching the command's
            // constructor order.
            _updateNoteService.UpdateNote(command.NoteId, command.DeviceId, command.NoteText);
        }
    }
}
