/*
 * Handles an AddSystemSnapshotNoteCommand by logging the snapshot id, note id and note text, then
 * asking the note-add service to attach the note to the snapshot. It runs as the HandleInternal
 * step of TransactedCommandHandlerBase, so the change is committed in that base class's unit of
 * work.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class AddSystemSnapshotNoteCommandHandler : TransactedCommandHandlerBase<AddSystemSnapshotNoteCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ISystemSnapshotNoteAddService _systemSnapshotNoteAddService;

        public AddSystemSnapshotNoteCommandHandler(
            ISystemSnapshotNoteAddService systemSnapshotNoteAddService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _systemSnapshotNoteAddService = systemSnapshotNoteAddService;
        }

        protected override void HandleInternal(AddSystemSnapshotNoteCommand command)
        {
            _logHelper.Log($"[AddSystemSnapshotNoteCommand] New SystemSnapshot: {command.SnapshotId}, {command.NoteId}, {command.NoteText}");
            // The note id comes first here, before the snapshot id, which follows the service's
            // parameter order rather than the order of the log line.
            _systemSnapshotNoteAddService.AddNoteToSystemSnapshot(command.NoteId, command.SnapshotId, command.NoteText);
        }
    }
}
