/*
 * Moves the snapshot with the given Guid to a new DateTimeOffset timestamp, both set only in the
 * constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class ChangeSystemSnapshotTimestampCommand : ICommand
{
    public ChangeSystemSnapshotTimestampCommand(Guid snapshotId, DateTimeOffset timestamp)
    {
        SnapshotId = snapshotId;
        Timestamp = timestamp;
    }

    public Guid SnapshotId { get; }
    public DateTimeOffset Timestamp { get; private set; }
}
