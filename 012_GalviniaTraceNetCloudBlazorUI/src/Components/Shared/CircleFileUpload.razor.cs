/*
 * Checks files picked or dropped into a circular upload control and hands them to the parent
 * through the UploadFile callback. HandleSelection rejects the whole batch with an error toast if
 * any file lacks a .pdf extension or is over 2 MB. Otherwise it starts OnUploadFiles, which awaits
 * the callback and then disposes each file's data stream. Drag enter and leave only switch the
 * cursor class.
 */
using BlazorInputFile;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
  public partial class CircleFileUpload : ComponentBase
  {
    [Inject]
    protected IMatToaster Toaster { get; set; }

    [Parameter]
    public bool Updating { get; set; }


    [Parameter]
    public string Text { get; set; } = string.Empty;

    [Parameter]
    public string Icon { get; set; } = string.Empty;
    
    [Parameter]
    public ButtonAction ActionButtonName { get; set; }

    [Parameter]
    public EventCallback<IFileListEntry[]> UploadFile { get; set; }

    [Parameter]
    public string IconColor { get; set; } = string.Empty;
    private string cursorClass = string.Empty;

    private IFileListEntry[] selectedFiles = null;
    private List<IFileListEntry> validUploadFiles = null;
    private ActionModal uploadModal;

    private const string dragMessage = "Drop a file here or click to browse";
    /// <summary>
    /// 2 * 1024 * 1024 is 2,097,152 bytes; the error message divides it by 1024 * 1024 to show 2.
    /// </summary>
    private const int MaxFileSize = 2 * 1024 * 1024; // 2 MB

    private void HandleSelection(IFileListEntry[] files)
    {
      selectedFiles = files;
      validUploadFiles = new List<IFileListEntry>();

      // Check for non-PDF files
      if (selectedFiles.Any(o => Path.GetExtension(o.Name)?.ToLower() != ".pdf"))
      {
        var message = "All selected files must be PDF documents.";
        Toaster.Add(message, MatToastType.Dark, "Error");
        selectedFiles = null;
        validUploadFiles = null;
        return;
      }

      // Check for oversized files
      if (selectedFiles.Any(o => o.Size > MaxFileSize))
      {
        var message = $"One or more files are too large to upload. Max size: {MaxFileSize / (1024 * 1024)} MB.";
        Toaster.Add(message, MatToastType.Dark, "Error");
        selectedFiles = null;
        validUploadFiles = null;
        return;
      }

      // Started without awaiting, so HandleSelection returns before the parent has finished with
      // the files.
      _ = OnUploadFiles();
    }

    private async Task OnUploadFiles()
    {
      // Kept in a local so the loop disposes this batch even if selectedFiles is reassigned during
      // the await.
      var files = selectedFiles;
      await UploadFile.InvokeAsync(files);

      // Dispose streams
      foreach (var file in files)
      {
        file?.Data.Dispose();
      }

      selectedFiles = null;
    }

    private void OnDragEnter() => cursorClass = "copy";
    private void OnDragLeave() => cursorClass = "";
  }
}
