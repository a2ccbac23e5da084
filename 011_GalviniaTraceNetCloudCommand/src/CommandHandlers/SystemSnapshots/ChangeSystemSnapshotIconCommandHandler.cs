/*
 * Handles a ChangeSystemSnapshotIconCommand by logging the snapshot id and icon, then passing both
 * to the icon-change service. The call runs as the HandleInternal step of
 * TransactedCommandHandlerBase, so transaction, commit and post-commit publishing are done by that
 * base class.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class ChangeSystemSnapshotIconCommandHandler : TransactedCommandHandlerBase<ChangeSystemSnapshotIconCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ISystemSnapshotIconChangeService _systemSnapshotIconChangeService;

        public ChangeSystemSnapshotIconCommandHandler(
            ISystemSnapshotIconChangeService systemSnapshotIconChangeService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _systemSnapshotIconChangeService = systemSnapshotIconChangeService;
        }

        protected override void HandleInternal(ChangeSystemSnapshotIconCommand command)
        {
            _logHelper.Log($"[ChangeSystemSnapshotTimestampCommand] New SystemSnapshot: {command.SnapshotId}, {command.Icon}");
            // Both values go to the service exactly as the command carries them, and this handler
            // makes no check on the icon.
            _systemSnapshotIconChangeService.ChangeSystemSnapshotIcon(command.SnapshotId, command.Icon);
        }
    }
}
