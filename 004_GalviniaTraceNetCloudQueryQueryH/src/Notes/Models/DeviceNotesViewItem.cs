/*
 * One note row as mapped from the notes query; the defaults (NoteId -1, creation time of now) stay
 * only when no column overwrites them.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Models
{
	public class DeviceNotesViewItem
	{
        public long NoteId { get; set; } = -1;

        public string NoteText { get; set; }

        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDateUTC { get; set; } = DateTimeOffset.UtcNow;

        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDateUTC { get; set; } = null;
    }
}
