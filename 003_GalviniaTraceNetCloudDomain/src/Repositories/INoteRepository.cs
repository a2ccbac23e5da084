/*
 * Stores Note settings per device. A single note is read, updated or deleted through a long id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface INoteRepository
{
    void Insert(Note newNote);
    IEnumerable<Note> GetNotesForDevice(Guid deviceId);
    Note GetNote(long noteId);
    void Update(Note currentNote);
    bool Delete(long noteId);
}
