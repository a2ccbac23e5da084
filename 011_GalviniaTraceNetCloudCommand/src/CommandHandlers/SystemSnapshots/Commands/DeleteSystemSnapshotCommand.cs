/*
 * Carries only the Guid of the system snapshot to delete.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class DeleteSystemSnapshotCommand : ICommand
{
    public DeleteSystemSnapshotCommand(Guid snapshotId)
    {
        SnapshotId = snapshotId;
    }

    public Guid SnapshotId { get; }
}
