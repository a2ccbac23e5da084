/*
 * Describes a new system snapshot by id, name, time, icon, color and notes.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemSnapshots.Commands;

public class AddSystemSnapshotCommand : ICommand
{
    public AddSystemSnapshotCommand(Guid snapshotId, string snapshotName, DateTimeOffset timestamp, string icon, string color, IList<string> notes)
    {
        SnapshotId = snapshotId;
        SnapshotName = snapshotName;
        Timestamp = timestamp;
        Icon = icon;
        Color = color;
        Notes = notes;
    }

    public Guid SnapshotId { get; }
    /// <summary>
    /// The constructor always overwrites these defaults, so a null argument still ends up null.
    /// </summary>
    public string SnapshotName { get; private set; } = string.Empty;
    public DateTimeOffset Timestamp { get; private set; }
    public string Icon { get; private set; } = string.Empty;
    public string Color { get; private set; } = string.Empty;
    /// <summary>
    /// Notes is the only property with a public setter, so it can be replaced after construction.
    /// </summary>
    public IList<string> Notes { get; set; } = new List<string>();
}
