/*
 * Manages the notes list for one circuit. It loads notes for CircuitId sorted newest first, lets
 * the user add a blank local note, saves new or edited notes, and deletes stored notes after
 * confirmation in a modal. The code treats a NoteId of -1 as a note not yet stored: saving it
 * calls AddNote, any other id calls UpdateNote, and deleting it only removes it from the list.
 * After each successful service call the list is reloaded from NoteService, and rerenders are
 * queued through InvokeAsync(StateHasChanged) on background tasks. OnAfterRender uses JavaScript
 * interop to size the note text area and to focus a newly added note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Notes.Models;
using DeleteNoteParameters = Galvinia.TraceNetCloud.BlazorUI.API.Parameters.DeleteNote;
using AddNoteParameters = Galvinia.TraceNetCloud.BlazorUI.API.Parameters.AddNote;
using UpdateNoteParameters = Galvinia.TraceNetCloud.BlazorUI.API.Parameters.UpdateNote;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;

public class NotesBase : ComponentBase
{
    [Inject] protected IJSRuntime JSRuntime { get; set; }
    [Inject] protected INoteService NoteService { get; set; }
    [Inject] protected IUserProvider UserProvider { get; set; }
    [Inject] protected IMatToaster Toaster { get; set; }

    public const Int32 MaxTextLength = 1000;

    /// <summary>
    /// Defaults to an empty view so that members can be read before a cascaded value arrives.
    /// </summary>
    [CascadingParameter] public CircuitDetailView SelectedCircuit { get; set; } = new CircuitDetailView();
    [Parameter] public Guid CircuitId { get; set; }
    [Parameter] public String Class { get; set; }
    [Parameter] public Boolean Selected { get; set; }

    protected LoadingStatus LoadingStatus { get; set; }
    protected String ErrorMessage { get; set; }
    protected List<DeviceNotesViewItem> Notes { get; set; } = new List<DeviceNotesViewItem>();
    /// <summary>
    /// Holds the element id to focus after the next render that is not the first. It is cleared
    /// once used, so focus moves only once per added note.
    /// </summary>
    protected String NoteToFocusId { get; set; }

    protected ActionModal DeleteNoteModal { get; set; }

    /// <summary>
    /// Set when a stored note's delete is clicked, consumed by OnDeleteConfirmed, and reset to null
    /// afterwards.
    /// </summary>
    private DeleteNoteParameters NoteToDelete { get; set; }

    protected override void OnParametersSet() { LoadData(); }

    protected override void OnAfterRender(Boolean firstRender)
    {
        // Runs after every render and is not awaited, so the text area is resized each time the
        // component redraws.
        JSRuntime.InvokeVoidAsync("resizeTextArea", "note-body");

        if (!firstRender && NoteToFocusId != null)
        {
            JSRuntime.InvokeVoidAsync("focusElement", NoteToFocusId);
            NoteToFocusId = null;
        }
    }

    protected void ReloadData() { LoadData(); }

    protected void AddNote()
    {
        var now = DateTimeOffset.UtcNow;
        var createdBy = UserProvider.GetUserName();
        var note = new DeviceNotesViewItem
        {
            CreatedBy = createdBy,
            CreatedDateUTC = now,
            LastUpdatedBy = createdBy,
            LastUpdatedDateUTC = now,
            NoteText = String.Empty
        };

        this.Notes.Add(note);
        // The list is re-sorted by LastUpdatedDateUTC, newest first. The new note carries the
        // current time, so it lands at index 0, which matches the scroll to the top of the
        // container.
        this.Notes = this.Notes.OrderByDescending(note => note.LastUpdatedDateUTC).ToList();
        Task.Run(async () => { await InvokeAsync(StateHasChanged); } );

        JSRuntime.InvokeVoidAsync("scrollToTop", "notes-container");
        // The id comes from the creation time's ticks; for example, ticks of 5 give "note-5".
        // OnAfterRender focuses it on a later render.
        NoteToFocusId = $"note-{now.Ticks}";
    }

    protected void OnDeleteNoteClicked(DeviceNotesViewItem note)
    {
        // A note that was never stored is removed locally, with no service call and no
        // confirmation modal.
        if (note.NoteId == -1)
        {
            this.Notes.Remove(note);
        }
        else
        {
            NoteToDelete = new DeleteNoteParameters
            {
                NoteId = note.NoteId
            };
            DeleteNoteModal.ShowModal(true);
        }

        Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
    }

    /// <summary>
    /// On success a toast is shown and the list reloads. On an exception its message is shown as a
    /// danger toast instead. In both cases NoteToDelete is cleared afterwards.
    /// </summary>
    protected void OnDeleteConfirmed()
    {
        try
        {
            NoteService.DeleteNote(NoteToDelete);
            Toaster.Add("Note deleted successfully.", MatToastType.Success, "Success");
            ReloadData();
            Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
        }
        catch (Exception e)
        {
            Toaster.Add(e.Message, MatToastType.Danger, "Error");
            Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
        }

        NoteToDelete = null;
    }

    protected void SaveNote(DeviceNotesViewItem note)
    {
        try
        {
            // A new note whose text is empty or whitespace matches neither branch, so it is
            // silently not saved. A stored note is updated even when its text is blank.
            if (note.NoteId == -1 && !String.IsNullOrWhiteSpace(note.NoteText))
            {
                var addNote = new AddNoteParameters
                {
                    DeviceId = CircuitId,
                    NoteText = note.NoteText
                };

                NoteService.AddNote(addNote);
                Toaster.Add("Note saved.", MatToastType.Success, "Success");
                ReloadData();
                Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
            }
            else if (note.NoteId != -1)
            {
                var updateNote = new UpdateNoteParameters
                {
                    NoteId = note.NoteId,
                    DeviceId = CircuitId,
                    NoteText = note.NoteText
                };

                NoteService.UpdateNote(updateNote);
                Toaster.Add("Note saved.", MatToastType.Success, "Success");
                ReloadData();
                Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
            }
        }
        catch (Exception e)
        {
            Toaster.Add(e.Message, MatToastType.Danger, "Error");
            Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
        }
    }

    /// <summary>
    /// Marks the list as loading and queues a rerender, then fetches synchronously. With an empty
    /// CircuitId the current Notes are kept and the status still ends as Loaded. On an exception
    /// the status becomes Failed with the message, and the method returns before reaching Loaded.
    /// </summary>
    protected void LoadData()
    {
        this.LoadingStatus = LoadingStatus.Loading;
        Task.Run(async () => { await InvokeAsync(StateHasChanged); } );

        try
        {
            if (CircuitId != Guid.Empty)
            {
                this.Notes = NoteService.GetNotesByDevice(CircuitId).DeviceNotes.OrderByDescending(note => note.LastUpdatedDateUTC).ToList();
            }
        }
        catch (Exception e)
        {
            this.LoadingStatus = LoadingStatus.Failed;
            this.ErrorMessage = e.Message;
            Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
            return;
        }

        this.LoadingStatus = LoadingStatus.Loaded;
        Task.Run(async () => { await InvokeAsync(StateHasChanged); } );
    }
}
