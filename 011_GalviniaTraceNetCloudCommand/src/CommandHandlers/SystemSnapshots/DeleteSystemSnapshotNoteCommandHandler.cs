/*
 * Handles a DeleteSystemSnapshotNoteCommand by logging the snapshot and note ids, then asking the
 * remove-note service to drop that note from the snapshot. It runs as the HandleInternal step of
 * TransactedCommandHandlerBase, inside the unit of work that the base class commits.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class DeleteSystemSnapshotNoteCommandHandler : TransactedCommandHandlerBase<DeleteSystemSnapshotNoteCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ISystemSnapshotRemoveNoteService _systemSnapshotRemoveNoteService;

        public DeleteSystemSnapshotNoteCommandHandler(
            ISystemSnapshotRemoveNoteService systemSnapshotRemoveNoteService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _systemSnapshotRemoveNoteService = systemSnapshotRemoveNoteService;
        }

        protected override void HandleInternal(DeleteSystemSnapshotNoteCommand command)
        {
            _logHelper.Log($"[AddSystemSnapshotNoteCommand] New SystemSnapshot: {command.SnapshotId}, {command.NoteId}");
            // Here the snapshot id comes before the note id, which is the reverse of the add-note
            // service's parameter order.
            _systemSnapshotRemoveNoteService.RemoveNoteFromSystemSnapshot(command.SnapshotId, command.NoteId);
        }
    }
}
