/*
 * Handles a ChangeSystemSnapshotTimestampCommand by logging the snapshot id and new timestamp,
 * then passing them to the timestamp-change service. As the HandleInternal step of
 * TransactedCommandHandlerBase, the change is committed in that base class's unit of work. Domain
 * event audit and post-commit publishing run after the commit.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class ChangeSystemSnapshotTimestampCommandHandler : TransactedCommandHandlerBase<ChangeSystemSnapshotTimestampCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ISystemSnapshotTimestampChangeService _systemSnapshotTimestampChangeService;

        public ChangeSystemSnapshotTimestampCommandHandler(
            ISystemSnapshotTimestampChangeService systemSnapshotTimestampChangeService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _systemSnapshotTimestampChangeService = systemSnapshotTimestampChangeService;
        }

        protected override void HandleInternal(ChangeSystemSnapshotTimestampCommand command)
        {
            _logHelper.Log($"[ChangeSystemSnapshotTimestampCommand] New SystemSnapshot: {command.SnapshotId}, {command.Timestamp}");
            // A failure here happens before the commit step. The base class then leaves its using
            // block and disposes the unit of work without ever calling Commit.
            _systemSnapshotTimestampChangeService.ChangeSystemSnapshotTimestamp(command.SnapshotId, command.Timestamp);
        }
    }
}
