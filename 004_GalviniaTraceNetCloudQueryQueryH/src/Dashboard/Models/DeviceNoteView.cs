/*
 * Holds a circuit's latest note; NoteId -1 with empty text means it has none.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Dashboard.Models;

public record DeviceNoteView(long NoteId, string NoteText, string CreatedBy, 
    DateTimeOffset CreatedDateUTC, string LastUpdatedBy, DateTimeOffset LastUpdatedDateUTC);
