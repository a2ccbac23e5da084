/*
 * Sets a new color string on the snapshot with the given Guid. Both values are assigned only in
 * the constructor.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class ChangeSystemSnapshotColorCommand : ICommand
{
    public ChangeSystemSnapshotColorCommand(Guid snapshotId, string color)
    {
        SnapshotId = snapshotId;
        Color = color;
    }

    public Guid SnapshotId { get; }
    public string Color { get; private set; }
}
