/*
 * Renames a snapshot. The constructor always overwrites the string.Empty default with
 * newSnapshotName, so a null name stays null.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class RenameSystemSnapshotCommand : ICommand
{
    public RenameSystemSnapshotCommand(Guid snapshotId, string newSnapshotName)
    {
        SnapshotId = snapshotId;
        SnapshotName = newSnapshotName;
    }

    public Guid SnapshotId { get; }
    public string SnapshotName { get; private set; } = string.Empty;
}
