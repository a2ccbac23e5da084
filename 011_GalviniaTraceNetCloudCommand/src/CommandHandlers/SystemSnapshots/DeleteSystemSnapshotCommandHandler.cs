/*
 * Handles a DeleteSystemSnapshotCommand by logging the snapshot id and asking the delete service
 * to remove that snapshot. It runs as the HandleInternal step of TransactedCommandHandlerBase,
 * which supplies the unit of work, commit and event publishing.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class DeleteSystemSnapshotCommandHandler : TransactedCommandHandlerBase<DeleteSystemSnapshotCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly IDeleteSystemSnapshotService _deleteSystemSnapshotService;

        public DeleteSystemSnapshotCommandHandler(
            IDeleteSystemSnapshotService deleteSystemSnapshotService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _deleteSystemSnapshotService = deleteSystemSnapshotService;
        }

        protected override void HandleInternal(DeleteSystemSnapshotCommand command)
        {
            _logHelper.Log($"[DeleteSystemSnapshotCommand] Delete SystemSnapshot: {command.SnapshotId}");
            // Only the snapshot id is passed; any effect on the snapshot's notes is left to the
            // service.
            _deleteSystemSnapshotService.DeleteSystemSnapshot(command.SnapshotId);
        }
    }
}
