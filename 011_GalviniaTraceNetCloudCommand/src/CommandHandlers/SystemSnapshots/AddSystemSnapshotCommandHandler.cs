/*
 * Handles an AddSystemSnapshotCommand as the HandleInternal step of TransactedCommandHandlerBase.
 * It logs the snapshot id, name and timestamp, then passes all six command fields to the snapshot
 * creation service. The base class supplies the unit of work, event publishing and exception
 * interception.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;
using Galvinia.Logging.Interface;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots
{
    public class AddSystemSnapshotCommandHandler : TransactedCommandHandlerBase<AddSystemSnapshotCommand>
    {
        private readonly ILogHelper _logHelper;
        private readonly ICreateSystemSnapshotService _createSystemSnapshotService;

        public AddSystemSnapshotCommandHandler(
            ICreateSystemSnapshotService createSystemSnapshotService,
            ITransactedCommandHandlerDependencies dependencies
        )
            : base(dependencies)
        {
            // Taken from the shared dependencies bundle, so it is the same log helper the base
            // class traces with.
            _logHelper = dependencies.LogHelper;
            _createSystemSnapshotService = createSystemSnapshotService;
        }

        protected override void HandleInternal(AddSystemSnapshotCommand command)
        {
            _logHelper.Log($"[AddSystemSnapshotCommand] New SystemSnapshot: {command.SnapshotId}, {command.SnapshotName}, {command.Timestamp}");
            _createSystemSnapshotService.AddSystemSnapshot(command.SnapshotId, command.SnapshotName, command.Timestamp, command.Icon, command.Color, command.Notes);
        }
    }
}
