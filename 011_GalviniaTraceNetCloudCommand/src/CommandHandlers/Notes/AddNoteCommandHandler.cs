/*
 * Adds a free-text note to a device. It first logs the device id, then asks the note service to
 * create the note. The log helper is taken from the shared base dependencies rather than injected
 * on its own.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Notes.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Notes
{
    public class AddNoteCommandHandler : TransactedCommandHandlerBase<AddNoteCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IAddNoteService _addNoteService;

        public AddNoteCommandHandler(
            IAddNoteService addNoteService,
            ITransactedCommandHandlerDependencies baseDependencies)
            : base(baseDependencies)
        {
            // The logger comes from the same dependency bundle the base class receives, so no
            // extra constructor parameter is needed.
            _logHelper = baseDependencies.LogHelper;
            _addNoteService = addNoteService;
        }

        protected override void HandleInternal(AddNoteCommand command)
        {
            // Only the device id is logged, not the note text.
            _logHelper.Log($"[AddNoteCommand] DeviceId: {command.DeviceId}");
            // The log line is written before this call, so the device id is recorded even if
            // creating the note throws.
            _addNoteService.CreateNewNote(command.DeviceId, command.NoteText);
        }
    }
}
