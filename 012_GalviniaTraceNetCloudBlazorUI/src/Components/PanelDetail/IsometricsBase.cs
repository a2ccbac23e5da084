/*
 * Lists, views, uploads and deletes the isometric PDFs attached to one circuit. Every parameter
 * set reloads the list from the isometric service and sorts it by name. ShowModal fetches one PDF
 * into SelectedIsometric and opens the viewer, and HideModal clears it again. Deleting takes two
 * steps: OnDeleteIsometricClicked stores the id and opens the confirmation modal, and
 * DeleteIsometric then removes that stored id and resets it to 0. Upload and delete both report
 * through toasts and UpdatingStatus, and both reload the list when they succeed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Components.Shared;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Views;
using Microsoft.AspNetCore.Components;
using BlazorInputFile;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.PanelDetail;

public class IsometricsBase : ComponentBase
{
    /// <summary>
    /// Replaced as a whole by each successful load.
    /// </summary>
    protected CircuitIsoListView CircuitIsoListView = new CircuitIsoListView();
    [Parameter] public Guid CircuitId { get; set; }

    [Parameter] public string Class { get; set; }

    [Parameter] public bool Selected { get; set; }

    [Inject] protected IIsometricService IsometricService { get; set; }

    [Inject] protected MatBlazor.IMatToaster Toaster { get; set; }

    protected LoadingStatus LoadingStatus { get; set; }
    protected UpdatingStatus UpdatingStatus { get; set; }
    protected string ErrorMessage { get; set; }
    protected IsometricPdfView SelectedIsometric { get; set; } = new IsometricPdfView();

    protected ActionModal DeleteIsometricModal { get; set; }

    protected bool ModalVisible { get; set; } = false;

    /// <summary>
    /// Holds the chosen id between the delete click and DeleteIsometric, which takes no argument.
    /// </summary>
    private long DeleteIsoId { get; set; }


    protected void HideModal()
    {
        ModalVisible = false;
        SelectedIsometric.Clear();

        // HideModal is synchronous, so the re-render is queued on a background task rather than
        // awaited.
        _ = Task.Run(async () => { await InvokeAsync(StateHasChanged); });
    }

    protected void ShowModal(CircuitIsoListViewItem isometric)
    {
        try
        {
            // If fetching the PDF throws, the assignment does not happen, the modal stays closed,
            // and a danger toast shows the message.
            SelectedIsometric = GetIsometricPdfView(isometric);

            ModalVisible = true;
            _ = Task.Run(async () => { await InvokeAsync(StateHasChanged); });
        }
        catch (Exception e)
        {
            Toaster.Add(e.Message, MatBlazor.MatToastType.Danger, "Error");
        }
    }

    protected IsometricPdfView GetIsometricPdfView(CircuitIsoListViewItem isometric)
    {
        var isometricPdfView = new IsometricPdfView();

        // The service takes the iso id in string form.
        var data = IsometricService.GetIso(isometric.IsoId.ToString());

        isometricPdfView.Pdf = data;
        isometricPdfView.IsoId = isometric.IsoId;
        isometricPdfView.IsoName = isometric.IsoName;

        return isometricPdfView;
    }

    protected async Task UploadIsometric(IFileListEntry[] files)
    {
        UpdatingStatus = UpdatingStatus.Updating;
        await InvokeAsync(StateHasChanged);

        try
        {
            // Each file is read fully into memory and sent with its name and the circuit id. If
            // one file throws, the files before it have already been sent, the rest are skipped,
            // the status becomes Failed, and the list is not reloaded.
            foreach (var file in files)
            {
                using var ms = new System.IO.MemoryStream();
                await file.Data.CopyToAsync(ms);

                var bytearray = ms.ToArray();

                var circuitId = CircuitId;

                var isometric = new API.Parameters.NewCircuitIso
                {
                    data = bytearray,
                    filename = file.Name,
                    circuitId = circuitId
                };

                IsometricService.UploadIso(isometric);
            }

            // With an empty files array the loop does nothing, yet the success toast still shows
            // and the list still reloads.
            Toaster.Add("Isometric added to the circuit successfully.", MatBlazor.MatToastType.Success, "Success");
            UpdatingStatus = UpdatingStatus.Updated;

            // Not awaited; LoadData re-renders on its own when it finishes.
            ReloadData();

            await InvokeAsync(StateHasChanged);
        }
        catch (Exception e)
        {
            UpdatingStatus = UpdatingStatus.Failed;
            Toaster.Add(e.Message, MatBlazor.MatToastType.Danger, "Error");
            await InvokeAsync(StateHasChanged);
        }
    }

    protected void DeleteIsometric()
    {
        UpdatingStatus = UpdatingStatus.Updating;
        _ = Task.Run(async () => { await InvokeAsync(StateHasChanged); });

        try
        {
            IsometricService.DeleteIso(DeleteIsoId);
            Toaster.Add("Isometric deleted successfully.", MatBlazor.MatToastType.Success, "Success");
            UpdatingStatus = UpdatingStatus.Updated;
            ReloadData();

            _ = Task.Run(async () => { await InvokeAsync(StateHasChanged); });
        }
        catch (Exception e)
        {
            UpdatingStatus = UpdatingStatus.Failed;
            Toaster.Add(e.Message, MatBlazor.MatToastType.Danger, "Error");
            _ = Task.Run(async () => { await InvokeAsync(StateHasChanged); });
        }

        // Reset after both success and failure, so a later confirmation cannot reuse a stale id.
        DeleteIsoId = 0;
    }

    protected void OnDeleteIsometricClicked(long isoId)
    {
        DeleteIsoId = isoId;
        DeleteIsometricModal.ShowModal(true);
    }

    protected async Task DownloadIsometric(IsometricPdfView isometric)
    {
        try
        {
            await IsometricService.DownloadIsometric(isometric);
        }
        catch (Exception e)
        {
            Toaster.Add(e.Message, MatBlazor.MatToastType.Danger, "Error");
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // Reloads on every parameter set, even when CircuitId has not changed.
        await LoadData();
    }

    protected void ReloadData()
    {
        _ = LoadData();
    }

    protected async Task LoadData()
    {
        LoadingStatus = LoadingStatus.Loading;
        await InvokeAsync(StateHasChanged);

        try
        {
            CircuitIsoListView = IsometricService.GetIsoDetailsForCircuit(CircuitId);
            // Sorted by IsoName with the default string comparer before the list is rendered.
            CircuitIsoListView.Isos = CircuitIsoListView.Isos.OrderBy(o => o.IsoName).ToList();
        }
        catch (Exception e)
        {
            // If the service call throws, CircuitIsoListView keeps the previous list, and the
            // method returns before the status is set to Loaded.
            LoadingStatus = LoadingStatus.Failed;
            Toaster.Add(e.Message, MatBlazor.MatToastType.Danger, "Error");
            await InvokeAsync(StateHasChanged);
            return;
        }

        LoadingStatus = LoadingStatus.Loaded;
        await InvokeAsync(StateHasChanged);
    }
}
