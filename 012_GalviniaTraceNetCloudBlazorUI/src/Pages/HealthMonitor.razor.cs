/*
 * Backs a Blazor health-monitor page. On startup it copies the active system alerts into
 * FeedItems, highest sort order first, and then asynchronously gathers stats for the server
 * services plus RabbitMQ, keeping only the ones in use. Clicking an alert opens it in a modal
 * dialog. The log download walks the log folder recursively and zips each file whose name starts
 * with a date inside the optional StartDate and EndDate range. It then hands the bytes to a
 * JavaScript download function, setting IsDownloading around the work so the page can show a busy
 * state.
 */
using Blazored.LocalStorage;
using Blazor.ModalDialog;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using System.IO.Compression;

using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Core.ValueObjects;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Alerts.Model;

namespace Galvinia.TraceNetCloud.BlazorUI.Pages;

public class HealthMonitorBase : ComponentBase
{
    [Inject] public ILocalStorageService LocalStorage { get; set; } = default!;
    [Inject] public IJSRuntime JsRuntime{ get; set; } = default!;
    [Inject] public IHealthMonitorService HealthMonitor { get; set; } = default!;
    [Inject] protected IModalDialogService ModalDialog { get; set; } = default!;
    [Inject] public NavigationManager NavigationManager { get; set; } = default!;
    [Inject] public IGenesisServerSettingsProvider GenesisServerSettingsProvider { get; set; }
    protected DateTimeOffset? StartDate { get; set; } = null;
    protected DateTimeOffset? EndDate { get; set; } = null;
    protected List<ValueServiceStats> ValueServiceStats;

    protected List<ActiveSystemAlertViewItem> FeedItems { get; private set; } = new List<ActiveSystemAlertViewItem>();
    protected bool IsDownloading { get; private set; }

    protected override void OnInitialized()
    {
        List<ActiveSystemAlertViewItem> feedItems = new();

        feedItems.AddRange(HealthMonitor.ActiveSystemAlertView.ActiveAlerts.OrderByDescending((item) => { return item.SortOrder; }));

        // The list is assigned only after it is filled, replacing the default empty list in one
        // step.
        FeedItems = feedItems;
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
    }

    private async Task LoadData()
    {
        // Build up list to check services
        HashSet<string> receiverServices = WindowsServiceUtilities.GetGenesisServerServices(false).Select(s => s.ServiceName).ToHashSet();
        // RabbitMQ is added by name alongside the server services; the HashSet ignores it if the
        // name is already present.
        receiverServices.Add("RabbitMQ");

        // ValueServiceStats stays null until this await completes, so a render that happens during
        // loading sees null.
        ValueServiceStats = await GetServicesStats(receiverServices);
    }

    /// <summary>
    /// Opens the modal dialog to display the feed item details. Passes the feed item associated with this button
    /// as a parameter to the dialog.
    /// </summary>
    protected async void OpenModal(ActiveSystemAlertViewItem alert)
    {
        ModalDialogOptions modalOptions = new ModalDialogOptions
        {
            Style = "liquid-modal-dialog new-device-modal-body",
            BackgroundClickToClose = true,
            ShowCloseButton = true
        };

        var parameters = new ModalDialogParameters()
        {
            { nameof(HealthMonitorFeedItemModal.Alert), alert },
        };

        // The alert's AssociatedItem becomes the dialog title; a null value gives an empty title.
        await ModalDialog.ShowDialogAsync<HealthMonitorFeedItemModal>(alert.AssociatedItem ?? "", modalOptions, parameters);
    }

    private static async Task<List<ValueServiceStats>> GetServicesStats(HashSet<string> receiverServices)
    {
        List<ValueServiceStats> serviceManagement = await WindowsServiceUtilities.GetServiceStats(receiverServices);

        // Only services that are currently in use are kept from the returned stats.
        return serviceManagement.Where(s => WindowsServiceUtilities.ServiceIsInUse(s.ServiceName)).ToList();
    }

    protected async Task DownloadLogs()
    {
        // The flag is set and a render is requested before the zip work; the 1 ms delay yields so
        // the busy state can reach the UI first.
        IsDownloading = true;
        await InvokeAsync(StateHasChanged);
        await Task.Delay(1);

        // Logs are looked for under Common/Logs in the process working directory; if that folder
        // is missing, the flag is cleared and nothing is downloaded.
        string logDirectory = Path.Combine(Environment.CurrentDirectory, "Common", "Logs");
        if (!Directory.Exists(logDirectory))
        {
            IsDownloading = false;
            await InvokeAsync(StateHasChanged);
            return;
        }

        using MemoryStream memoryStream = new();

        // leaveOpen is true so memoryStream survives disposal of the archive, which writes the
        // zip's closing records; the bytes are read only after this block ends.
        using (ZipArchive archive = new(memoryStream, ZipArchiveMode.Create, true))
        {
            await AddFilesToZip(archive, logDirectory, logDirectory);
        }

        memoryStream.Position = 0;

        // The name uses local time to the minute, so two downloads in the same minute get the same
        // file name.
        string zipFileName = $"logs_{DateTime.Now:yyyy-MM-dd-HH-mm}.zip";
        await JsRuntime.InvokeVoidAsync("largeDownloadAsFile", zipFileName, memoryStream.ToArray());
        IsDownloading = false;
        await InvokeAsync(StateHasChanged);
    }

    private async Task AddFilesToZip(ZipArchive archive, string sourcePath, string basePath)
    {
        // The json log files have their date in the file name, so this puts the file name as a time stamp
        foreach (string filePath in Directory.GetFiles(sourcePath))
        {
            FileInfo fi = new FileInfo(filePath);
            // Only the text before the first dot is parsed: a file named "app.log" yields "app",
            // which fails to parse, so that file is skipped entirely.
            if(DateTimeOffset.TryParse(fi.Name.Split(".")[0], out DateTimeOffset extractedFileNameDateTimeOffset))
            {
                // A null StartDate or EndDate becomes MinValue or MaxValue, leaving that side of
                // the range open.
                if(extractedFileNameDateTimeOffset.Between(StartDate ?? DateTimeOffset.MinValue, EndDate ?? DateTimeOffset.MaxValue))
                    await AddFileToZip(archive, filePath, basePath);
            }
        }
        foreach (string directoryPath in Directory.GetDirectories(sourcePath))
        {
            // Recursion keeps the original basePath so entry names keep their folder path relative
            // to the log root.
            await AddFilesToZip(archive, directoryPath, basePath);
        }
    }

    private async Task AddFileToZip(ZipArchive archive, string sourcePath, string basePath)
    {
        string tempFilePath = null;
        try
        {
            // The archive reads from a copy in the temp folder named after the source file; files
            // with the same name in different subfolders reuse this path, and each copy is deleted
            // in finally before the next file starts.
            tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(sourcePath));
            File.Copy(sourcePath, tempFilePath, true);

            // For basePath/Sub/a.json the entry is named Sub/a.json, using the platform's
            // separator.
            string entryName = Path.GetRelativePath(basePath, sourcePath);
            ZipArchiveEntry entry = archive.CreateEntry(entryName, CompressionLevel.Optimal);
            await using (Stream entryStream = entry.Open())
            await using (FileStream fileStream = new(tempFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                await fileStream.CopyToAsync(entryStream);
                await entryStream.FlushAsync();
            }
        }
        catch (IOException ex)
        {
            // Errors are only written to the console; the file is left out and the remaining files
            // are still added.
            Console.WriteLine($"Error adding file {sourcePath} to zip: {ex.Message}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Unexpected error adding file {sourcePath} to zip: {ex.Message}");
        }
        finally
        {
            // tempFilePath is still null only if building the temp path threw before the copy.
            if (tempFilePath != null && File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                }
                catch (IOException ex)
                {
                    Console.WriteLine($"Error deleting temporary file {tempFilePath}: {ex.Message}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Unexpected error deleting temporary file {tempFilePath}: {ex.Message}");
                }
            }
        }
    }

    protected Task OnCancel()
    {
        // Closes the open dialog with a false result.
        ModalDialog.Close(false);

        return Task.CompletedTask;
    }
}
