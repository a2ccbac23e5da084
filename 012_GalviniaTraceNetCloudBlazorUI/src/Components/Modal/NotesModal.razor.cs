/*
 * Backs a modal that lists, adds, edits and deletes notes for a circuit. Notes are loaded for
 * CircuitId whenever parameters are set and kept sorted newest first by last update. A new note
 * exists only locally until SaveNote writes it, and a NoteId of -1 marks such unsaved entries.
 * Saving writes the note to every circuit in SelectedRows, and deleting a stored note goes through
 * DeleteNoteModal with NoteToDelete. Re-renders are requested by queuing StateHasChanged through
 * InvokeAsync without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.API.Parameters;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Models;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Modal
{
    public class NotesModalBase : ComponentBase
    {
        public const int MaxTextLength = 1000;

        [Inject]
        protected IJSRuntime JSRuntime { get; set; }

        [Inject]
        protected INoteService NoteService { get; set; }

        [Inject]
        protected IUserProvider UserProvider { get; set; }

        [Inject]
        protected IMatToaster Toaster { get; set; }

        protected ActionModal DeleteNoteModal { get; set; }

        #region [Parameters]

        [Parameter]
        public Guid CircuitId { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public bool Selected { get; set; }

        #endregion

        #region [Cascading Parameters]

        [CascadingParameter]
        public CircuitDetailView SelectedCircuit { get; set; } = new CircuitDetailView();

        #endregion

        #region [Fields]

        protected List<DeviceNotesViewItem> Notes { get; set; } = new List<DeviceNotesViewItem>();

        [Parameter]
        public List<DashboardViewItem> SelectedRows { get; set; }

        protected LoadingStatus LoadingStatus { get; set; }

        protected string ErrorMessage { get; set; }

        protected string NoteToFocusId { get; set; }

        #endregion

        #region [Private Properties]

        private DeleteNote NoteToDelete { get; set; }

        #endregion

        #region [ComponentBase]

        /// <summary>
        /// Reloads on every parameter update, which Blazor also raises when the parent re-renders
        /// and passes parameters again.
        /// </summary>
        protected override void OnParametersSet()
        {
            LoadData();
        }

        /// <summary>
        /// The text area is resized after every render. NoteToFocusId is used at most once: the
        /// focus request skips the first render and the id is cleared after the call, so later
        /// renders do not move focus again.
        /// </summary>
        protected override void OnAfterRender(bool firstRender)
        {
            _ = JSRuntime.InvokeVoidAsync("resizeTextArea", "note-body");

            if (!firstRender && NoteToFocusId != null)
            {
                _ = JSRuntime.InvokeVoidAsync("focusElement", NoteToFocusId);
                NoteToFocusId = null;
            }
        }

        #endregion

        #region [Event Handlers]
        protected void ReloadData()
        {
            LoadData();
        }

        /// <summary>
        /// Adds an empty draft whose LastUpdatedDateUTC is now, so the descending sort puts it
        /// first. The draft is not persisted until SaveNote runs. NoteToFocusId, built from the
        /// timestamp's ticks, asks a later render to focus it.
        /// </summary>
        protected void AddNote()
        {
            var timestamp = DateTimeOffset.UtcNow;
            var username = UserProvider.GetUserName();

            Notes.Add(new DeviceNotesViewItem
            {
                CreatedBy = username,
                CreatedDateUTC = timestamp,
                LastUpdatedBy = username,
                LastUpdatedDateUTC = timestamp,
                NoteText = "",
            });

            Notes = Notes.OrderByDescending(note => note.LastUpdatedDateUTC).ToList();

            _ = Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });

            _ = JSRuntime.InvokeVoidAsync("scrollToTop", "notes-container");

            NoteToFocusId = $"note-{timestamp.Ticks}";
        }

        /// <summary>
        /// A note with NoteId -1 has never been saved, so it is dropped from the local list without
        /// confirmation. A stored note is kept in NoteToDelete and the confirmation modal is
        /// opened.
        /// </summary>
        protected void OnDeleteNoteClicked(DeviceNotesViewItem note)
        {
            if (note.NoteId != -1)
            {
                NoteToDelete = new DeleteNote
                {
                    NoteId = note.NoteId
                };

                DeleteNoteModal.ShowModal(true);
            }
            else
            {
                Notes.Remove(note);
            }

            _ = Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// Service exceptions become an error toast instead of propagating. NoteToDelete is cleared
        /// on success and failure alike, so each confirmation needs a fresh OnDeleteNoteClicked.
        /// </summary>
        protected void OnDeleteConfirmed()
        {
            try
            {

                NoteService.DeleteNote(NoteToDelete);

                Toaster.Add("Note deleted successfully.", MatToastType.Success, "Success");

                ReloadData();

                _ = Task.Run(async () =>
                {
                    await InvokeAsync(StateHasChanged);
                });
            }
            catch (Exception e)
            {
                Toaster.Add(e.Message, MatToastType.Danger, "Error");

                _ = Task.Run(async () =>
                {
                    await InvokeAsync(StateHasChanged);
                });
            }

            NoteToDelete = null;
        }

        /// <summary>
        /// Writes one note to each selected circuit. A draft (NoteId -1) with non-blank text
        /// becomes one AddNote per circuit, and a stored note becomes one UpdateNote per circuit
        /// with the same NoteId. A blank draft writes nothing, yet the success toast still appears,
        /// as it does for an empty SelectedRows. An exception stops the loop, leaving earlier
        /// circuits written, and its message shows as an error toast; a null SelectedRows ends
        /// there too.
        /// </summary>
        protected void SaveNote(DeviceNotesViewItem note)
        {
            try
            {
                foreach (var circuit in SelectedRows)
                {

                    if (note.NoteId == -1 && !string.IsNullOrWhiteSpace(note.NoteText))
                    {
                        var noteToAdd = new AddNote
                        {
                            DeviceId = circuit.CircuitId,
                            NoteText = note.NoteText
                        };
                        NoteService.AddNote(noteToAdd);

                        // The list reloads after every write, so three selected circuits cause
                        // three loads.
                        ReloadData();
                    }
                    else if (note.NoteId != -1)
                    {
                        var noteToUpdate = new UpdateNote
                        {
                            NoteId = note.NoteId,
                            DeviceId = circuit.CircuitId,
                            NoteText = note.NoteText
                        };
                        NoteService.UpdateNote(noteToUpdate);

                        ReloadData();
                    }
                }

                Toaster.Add("Note saved.", MatToastType.Success, "Success");

                _ = Task.Run(async () =>
                {
                    await InvokeAsync(StateHasChanged);
                });
            }
            catch (Exception e)
            {
                Toaster.Add(e.Message, MatToastType.Danger, "Error");

                _ = Task.Run(async () =>
                {
                    await InvokeAsync(StateHasChanged);
                });
            }
        }

        /// <summary>
        /// With an empty CircuitId nothing is fetched and Notes keeps its contents, unsaved drafts
        /// included, while the status still ends as Loaded. A failed fetch sets Failed with the
        /// exception's message and returns before the Loaded step.
        /// </summary>
        protected void LoadData()
        {
            LoadingStatus = LoadingStatus.Loading;
            _ = Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });

            try
            {
                if (CircuitId != Guid.Empty)
                {
                    Notes = NoteService.GetNotesByDevice(CircuitId).DeviceNotes.OrderByDescending(note => note.LastUpdatedDateUTC).ToList();
                }
            }
            catch (Exception e)
            {
                LoadingStatus = LoadingStatus.Failed;
                ErrorMessage = e.Message;
                _ = Task.Run(async () =>
                {
                    await InvokeAsync(StateHasChanged);
                });
                return;
            }

            LoadingStatus = LoadingStatus.Loaded;
            _ = Task.Run(async () =>
            {
                await InvokeAsync(StateHasChanged);
            });
        }
        #endregion
    }
}
