/*
 * Persists system snapshots by applying domain events to an Entity Framework context and reads
 * them back as domain objects. ProcessEvents sends each event, by its type, to a private handler.
 * Most handlers load the stored row and its notes through InternalInitialFetchAndCheck, change it,
 * and save through InternalFinalSaveAction. Note rows themselves are written through the injected
 * note repository. Reads go through InternalGet, which left-joins snapshots to notes on the note's
 * DeviceId and regroups the rows into one SystemSnapshot per id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.SystemSnapshot;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class SystemSnapshotRepository : ISystemSnapshotRepository
    {
        #region Private Fields

        /// <summary>
        /// Read through CurrentContext at each operation rather than held as a context, so every
        /// call works on whatever context the provider has current at that moment.
        /// </summary>
        private readonly IEfContextProvider _contextProvider;
        /// <summary>
        /// Note rows are inserted, updated and deleted only through this repository; this class
        /// reads notes from the context but never writes them there.
        /// </summary>
        private readonly INoteRepository _noteRepository;

        #endregion

        #region Ctor

        public SystemSnapshotRepository(IEfContextProvider contextProvider, INoteRepository noteRepository)
        {
            _contextProvider = contextProvider;
            _noteRepository = noteRepository;
        }
        #endregion

        #region Public Methods

        public IEnumerable<SystemSnapshot> GetAll()
        {
            // Runs InternalGet with no filters, so every snapshot comes back with all its notes;
            // an empty table gives an empty sequence.
            return InternalGet();
        }

        public SystemSnapshot GetById(Guid entityId, bool loadChildren = true)
        {
            // InternalGet yields at most one snapshot per id, so First picks that one; no match
            // throws a plain Exception rather than returning null.
            var snapshot = InternalGet(entityId);

            if (!snapshot.Any())
                throw new Exception("System Snapshot does not exists");

            return snapshot.First();
        }

        public SystemSnapshot GetByName(string entityName)
        {
            // The name must match exactly, and the query has no ordering, so with shared names the
            // database row order decides which snapshot First returns. A null or empty name turns
            // the filter off, so the first of all snapshots is returned, and the method throws
            // only on an empty table.
            var snapshot = InternalGet(entityName: entityName);

            if (!snapshot.Any())
                throw new Exception("System Snapshot does not exists");

            return snapshot.First();
        }

        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            // The context is read before the empty check, and the same instance is passed to every
            // handler in this batch.
            var context = _contextProvider.CurrentContext;

            if (!domainEvents.Any())
                return;

            // Events are applied one at a time in the given order, and each handler calls
            // SaveChanges itself, so an exception in a later event leaves the SaveChanges calls of
            // earlier events already made.
            foreach (var item in domainEvents)
            {
                switch (item)
                {
                    case SystemSnapshotCreatedEvent snapshotEvent:
                        InternalInsert(context, snapshotEvent);
                        break;

                    case SystemSnapshotRenamedEvent renamedEvent:
                        InternalRenameSystemSnapshot(context, renamedEvent);
                        break;

                    case SystemSnapshotTimestampChangedEvent timestampChangedEvent:
                        InternalChangeSystemSnapshotTimestamp(context, timestampChangedEvent);
                        break;

                    case SystemSnapshotIconChangedEvent iconChangedEvent:
                        InternalChangeSystemSnapshotIcon(context, iconChangedEvent);
                        break;

                    case SystemSnapshotColorChangedEvent colorChangedEvent:
                        InternalChangeSystemSnapshotColor(context, colorChangedEvent);
                        break;

                    case SystemSnapshotNoteAddedEvent noteAddedEvent:
                        InternalSystemSnapshotAddNote(context, noteAddedEvent);
                        break;

                    case SystemSnapshotNoteDeletedEvent systemSnapshotNoteDeletedEvent:
                        InternalSystemSnapshotRemoveNote(context, systemSnapshotNoteDeletedEvent);
                        break;

                    case SystemSnapshotNoteChangedEvent noteChangedEvent:
                        InternalSystemSnapshotModifyNote(context, noteChangedEvent);
                        break;

                    case SystemSnapshotDeletedEvent systemSnapshotDeletedEvent:
                        InternalDeleteSystemSnapshot(context, systemSnapshotDeletedEvent);
                        break;

                    // Events of any other type are skipped without error.
                    default:
                        continue;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shared first step of every update handler and of delete: finds the row by SnapshotId,
        /// throwing "Invalid Snapshot Update" if it is absent. It then replaces the row's Notes
        /// with the note rows whose DeviceId equals the snapshot id, so handlers can check notes in
        /// memory.
        /// </summary>
        private SystemSnapshotEF InternalInitialFetchAndCheck(EFContext context, Guid snapshotId)
        {
            var oldSnapshot = context.SystemSnapshot.FirstOrDefault(i => i.SnapshotId.Equals(snapshotId));

            if (oldSnapshot == null)
                throw new Exception("Invalid Snapshot Update");

            oldSnapshot.Notes = context.Notes.Where(n => n.DeviceId.Equals(snapshotId)).ToList();

            return oldSnapshot;
        }

        /// <summary>
        /// The rename, timestamp, icon and color handlers share one pattern: fetch, assign one
        /// property from the event, then save the whole row as modified.
        /// </summary>
        private void InternalRenameSystemSnapshot(EFContext context, SystemSnapshotRenamedEvent systemSnapshotEvent)
        {
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);
            oldSnapshot.SnapshotName = systemSnapshotEvent.SnapshotNewName;

            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalChangeSystemSnapshotTimestamp(EFContext context, SystemSnapshotTimestampChangedEvent systemSnapshotEvent)
        {
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);
            oldSnapshot.Timestamp = systemSnapshotEvent.NewTimeStamp;

            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalChangeSystemSnapshotIcon(EFContext context, SystemSnapshotIconChangedEvent systemSnapshotEvent)
        {
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);
            oldSnapshot.Icon = systemSnapshotEvent.NewIcon;

            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalChangeSystemSnapshotColor(EFContext context, SystemSnapshotColorChangedEvent systemSnapshotEvent)
        {
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);
            oldSnapshot.Color = systemSnapshotEvent.NewColor;

            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalSystemSnapshotAddNote(EFContext context, SystemSnapshotNoteAddedEvent systemSnapshotEvent)
        {
            // The fetched row only proves the snapshot exists before the note is inserted; the
            // snapshot is then saved as modified with no property changed.
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);

            InternalAddNoteToSystemSnapshot(new List<Note> { systemSnapshotEvent.Note });

            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalSystemSnapshotRemoveNote(EFContext context, SystemSnapshotNoteDeletedEvent systemSnapshotEvent)
        {
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);

            // A note id that is not among the loaded notes throws before anything changes; past
            // this check, First is sure to find a match.
            if (!oldSnapshot.Notes.Any(i => i.NoteId.Equals(systemSnapshotEvent.Note.NoteId)))
                throw new Exception("Invalid note removal");

            var note = oldSnapshot.Notes.First(i => i.NoteId.Equals(systemSnapshotEvent.Note.NoteId));

            oldSnapshot.Notes.Remove(note);

            // The note row is deleted through the note repository, not by the removal from the
            // loaded list above.
            _noteRepository.Delete(note.NoteId);

            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalSystemSnapshotModifyNote(EFContext context, SystemSnapshotNoteChangedEvent systemSnapshotEvent)
        {
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);

            // Fetch the original note
            var note = oldSnapshot.Notes.FirstOrDefault(i => i.NoteId.Equals(systemSnapshotEvent.Note.NoteId));

            if(note == null)
                throw new Exception("Invalid note modify");

            // The new text comes from ChangedNote but is written onto the event's Note, and that
            // object, not the loaded row, is what the note repository updates.
            systemSnapshotEvent.Note.UpdateNoteText(systemSnapshotEvent.ChangedNote.NoteText);
            oldSnapshot.Notes.Remove(note);
            _noteRepository.Update(systemSnapshotEvent.Note);
            
            InternalFinalSaveAction(context, oldSnapshot);
        }

        private void InternalDeleteSystemSnapshot(EFContext context, SystemSnapshotDeletedEvent systemSnapshotEvent)
        {
            // Every note whose DeviceId matches the snapshot is passed to the note repository for
            // deletion before the snapshot row is removed.
            var oldSnapshot = InternalInitialFetchAndCheck(context, systemSnapshotEvent.SnapshotId);

            foreach (var note in oldSnapshot.Notes)
            {
                _noteRepository.Delete(note.NoteId);
            }

            context.SystemSnapshot.Remove(oldSnapshot);
            context.Entry(oldSnapshot).State = EntityState.Deleted;

            context.SaveChanges();
        }

        /// <summary>
        /// Setting the state to Modified makes Entity Framework update every mapped column of the
        /// row, not just the one the handler changed; SaveChanges then writes it at once.
        /// </summary>
        private void InternalFinalSaveAction(EFContext context, SystemSnapshotEF snapshot)
        {
            context.Entry(snapshot).State = EntityState.Modified;

            context.SaveChanges();
        }

        /// <summary>
        /// Both filters may be combined; a null id, or a null or empty name, leaves that filter
        /// off.
        /// </summary>
        private IEnumerable<SystemSnapshot> InternalGet(Guid? entityId = null, string entityName = "")
        {
            var context = _contextProvider.CurrentContext;
            // This is a left join, so a snapshot with no notes still gives one row with Note null,
            // and a snapshot with n notes gives n rows. For example, snapshot A with notes n1 and
            // n2 and snapshot B with none give the rows (A,n1), (A,n2) and (B,null).
            var query = from s in context.SystemSnapshot
                        join sn in context.Notes on s.SnapshotId equals sn.DeviceId into notes
                        from x in notes.DefaultIfEmpty()
                        select new
                        {
                            s.SnapshotId,
                            s.SnapshotName,
                            s.Timestamp,
                            s.Icon,
                            s.Color,
                            Note = x
                        };

            if (entityId != null)
                query = query.Where(s => s.SnapshotId.Equals(entityId.Value));

            if (!string.IsNullOrEmpty(entityName))
                query = query.Where(s => s.SnapshotName.Equals(entityName));

            var result = new List<SystemSnapshot>();
            var addedSnapshotIds = new HashSet<Guid>();

            foreach (var item in query)
            {
                // A snapshot with several notes makes several joined rows; only its first row is
                // used, and a second query then collects all of its notes.
                if (!addedSnapshotIds.Add(item.SnapshotId))
                    continue;

                // Narrows the already filtered query to this id and to rows that have a note, so
                // Any and Select each reach the database again per distinct snapshot. For A this
                // yields n1 and n2; for B it yields nothing, leaving the empty list.
                var query2 = query.Where(s => s.SnapshotId == item.SnapshotId && s.Note != null);
                var notes = new List<Note>();

                if (query2.Any())
                {
                    // Each Note takes the snapshot id as its owner id, which equals the note's
                    // DeviceId through the join condition.
                    notes = query2.Select(n => new Note(n.Note.NoteId, n.SnapshotId, n.Note.NoteText)).ToList();
                }

                result.Add(new SystemSnapshot(item.SnapshotId, item.SnapshotName, item.Timestamp, item.Icon, item.Color,
                    notes));
            }

            return result;
        }

        private void InternalInsert(EFContext context, SystemSnapshotCreatedEvent systemSnapshotCreatedEvent)
        {
            // The row is built from the event's scalar fields only; the event's original notes are
            // written separately through the note repository.
            var snapshot = new SystemSnapshotEF
            {
                SnapshotId = systemSnapshotCreatedEvent.SnapshotId,
                SnapshotName = systemSnapshotCreatedEvent.SnapshotName,
                Timestamp = systemSnapshotCreatedEvent.Timestamp,
                Icon = systemSnapshotCreatedEvent.Icon,
                Color = systemSnapshotCreatedEvent.Color
            };

            context.SystemSnapshot.Add(snapshot);

            InternalAddNoteToSystemSnapshot(systemSnapshotCreatedEvent.OriginalNotes);

            // A single SaveChanges follows both the add of the snapshot row and the note inserts.
            context.SaveChanges();
        }

        private void InternalAddNoteToSystemSnapshot(IList<Note> notes)
        {
            // Notes are inserted in list order, one repository call each; an empty list inserts
            // nothing.
            foreach (var note in notes)
            {
                _noteRepository.Insert(note);
            }
        }
        #endregion

        #region Not Implemented

        public void Insert(SystemSnapshot newEntity)
        {
            throw new NotImplementedException();
        }

        public void Update(SystemSnapshot entity)
        {
            throw new NotImplementedException();
        }

        public bool Delete(Guid entityId)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
