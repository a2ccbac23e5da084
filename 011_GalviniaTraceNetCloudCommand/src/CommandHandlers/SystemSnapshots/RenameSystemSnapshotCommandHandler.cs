/*
 * Renames a system snapshot. The handler logs the snapshot id and new name, then passes both to
 * the rename service.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;
using Galvinia.TraceNetCloud.Domain.Services.SystemSnapshots.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots;

public class RenameSystemSnapshotCommandHandler : TransactedCommandHandlerBase<RenameSystemSnapshotCommand>
{
    private readonly ILogHelper _logHelper;
    private readonly ISystemSnapshotRenameService _systemSnapshotRenameService;

    public RenameSystemSnapshotCommandHandler(
        ISystemSnapshotRenameService systemSnapshotRenameService,
        ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
    {
        // The log helper is pulled from the base-class dependencies, which are also forwarded to
        // the base constructor.
        _logHelper = dependencies.LogHelper;
        _systemSnapshotRenameService = systemSnapshotRenameService;
    }

    protected override void HandleInternal(RenameSystemSnapshotCommand command)
    {
        // Logging before the rename means the attempt is recorded even if RenameSystemSnapshot
        // throws.
        _logHelper.Log($"[RenameSystemSnapshotCommand] New SystemSnapshot: {command.SnapshotId}, {command.SnapshotName}");
        _systemSnapshotRenameService.RenameSystemSnapshot(command.SnapshotId, command.SnapshotName);
    }
}
