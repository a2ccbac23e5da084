/*
 * Sets a new icon string on the snapshot with the given Guid, with both values assigned once in
 * the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class ChangeSystemSnapshotIconCommand : ICommand
{
    public ChangeSystemSnapshotIconCommand(Guid snapshotId, string icon)
    {
        SnapshotId = snapshotId;
        Icon = icon;
    }

    public Guid SnapshotId { get; }
    public string Icon { get; private set; }
}
