/*
 * Result of the notes handler, holding that device's note rows as a list.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Models;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Views
{
    public class DeviceNotesView
    {
        public List<DeviceNotesViewItem> DeviceNotes { get; set; }
    }
}
