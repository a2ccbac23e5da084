/*
 * Handles a ChangeSystemSnapshotColorCommand by logging the snapshot id and new color and handing
 * both to the color-change service. As the HandleInternal step of TransactedCommandHandlerBase, it
 * runs inside a unit of work that is committed only after pre-commit events are published.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class ChangeSystemSnapshotColorCommandHandler : TransactedCommandHandlerBase<ChangeSystemSnapshotColorCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ISystemSnapshotColorChangeService _systemSnapshotColorChangeService;

        public ChangeSystemSnapshotColorCommandHandler(
            ISystemSnapshotColorChangeService systemSnapshotColorChangeService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            _logHelper = dependencies.LogHelper;
            _systemSnapshotColorChangeService = systemSnapshotColorChangeService;
        }

        protected override void HandleInternal(ChangeSystemSnapshotColorCommand command)
        {
            _logHelper.Log($"[ChangeSystemSnapshotColorCommand] New SystemSnapshot: {command.SnapshotId}, {command.Color}");
            // An exception thrown here propagates to the base Handle. That method intercepts it
            // and, unless it is one of the TraceNetCloud exception types, wraps it before
            // rethrowing.
            _systemSnapshotColorChangeService.ChangeSystemSnapshotColor(command.SnapshotId, command.Color);
        }
    }
}
