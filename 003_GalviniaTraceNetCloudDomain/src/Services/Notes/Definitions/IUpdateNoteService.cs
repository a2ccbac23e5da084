/*
 * Declares replacing the text of a note, found by long id, for a device.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Notes.Definitions
{
	public interface IUpdateNoteService
	{
		void UpdateNote(long noteId, Guid deviceId, string noteText);
	}
}
