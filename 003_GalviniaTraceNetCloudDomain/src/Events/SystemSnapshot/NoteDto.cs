/*
 * Mutable copy of a note's fields, used to serialize snapshot notes.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot
{
    public class NoteDto
    {
        public long NoteId { get; set; }
        public Guid DeviceId { get; set; }
        public string NoteText { get; set; }
    }
}
