/*
 * Handles a ChangeSystemSnapshotNoteCommand by logging the snapshot and note ids, then asking the
 * modify-note service to replace that note's text. It runs as the HandleInternal step of
 * TransactedCommandHandlerBase, inside a unit of work that the base class commits.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class ChangeSystemSnapshotNoteCommandHandler : TransactedCommandHandlerBase<ChangeSystemSnapshotNoteCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ISystemSnapshotModifyNoteService _systemSnapshotModifyNoteService;

        public ChangeSystemSnapshotNoteCommandHandler(
            ISystemSnapshotModifyNoteService systemSnapshotModifyNoteService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _systemSnapshotModifyNoteService = systemSnapshotModifyNoteService;
        }

        protected override void HandleInternal(ChangeSystemSnapshotNoteCommand command)
        {
            // Only the two ids are logged here. The note text is passed to the service below but
            // does not appear in this log line.
            _logHelper.Log($"[ChangeSystemSnapshotNoteCommand] Modify SystemSnapshot: {command.SnapshotId}, {command.NoteId}");
            _systemSnapshotModifyNoteService.ModifyExistingNote(command.SnapshotId, command.NoteId, command.NoteText);
        }
    }
}
