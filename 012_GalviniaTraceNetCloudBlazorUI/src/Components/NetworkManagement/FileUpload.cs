/*
 * Lets a user pick a firmware file, checks it, reads it into memory in 4096-byte chunks with a
 * progress bar, and passes the bytes to the FileUploader's upload delegate. The content is
 * rendered inside an AuthorizeView limited to the Admin and Manager roles. OnAfterRender binds a
 * file reader to the captured input element, and HandleFileSelected reads the chosen file's info
 * and fills ValidationErrors, which disable the upload button. OnUploadFile flips doCancel, so the
 * same button starts an upload and later cancels it. The read loop checks that flag between
 * chunks. A second button stops the network firmware update through the service, then tells the
 * parent to refresh.
 */
using Blazor.ModalDialog;
using MatBlazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Tewr.Blazor.FileReader;
using Galvinia.TraceNetCloud.BlazorUI.Components.Modal;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Services;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.NetworkManagement
{
    [Authorize(Policy = "CanAccessOverview")]
    public class FileUpload : ComponentBase
    {
        /// <summary>
        /// 200 MiB, i.e. 209,715,200 bytes. The limit is checked once at selection, to report an
        /// error, and again at upload time, to refuse.
        /// </summary>
        private const int MaxFileSize = 200 * 1024 * 1024;
        private List<string> ValidationErrors { get; set; } = new List<string>();

        [Inject]
        protected IModalDialogService ModalDialog { get; set; }
        [Inject]
        private NetworkManagementService NetworkManagementService { get; set; }
        [Inject]
        private IFileReaderService _fileReaderService { get; set; }
        [Inject]
        private IAuthorizationService AuthorizationService { get; set; }
        [Parameter]
        public FileUploadObject FileUploader { get; set; }
        [Parameter]
        public Action OnUploadComplete { get; set; }
        [Parameter]
        public NodeData SelectedItem { get; set; }
        [Parameter]
        public EventCallback OnNetworkStopFirmwareRefresh { get; set; }

        /// <summary>
        /// Filled by the element reference capture during render, then used in OnAfterRender to
        /// create FileReaderReference.
        /// </summary>
        private ElementReference FileInputElement { get; set; }
        private IFileReaderRef FileReaderReference { get; set; }
        private IFileInfo SelectedFile { get; set; }
        /// <summary>
        /// null means no upload is in progress. While reading, it holds 0 to 100, and it is reset
        /// to null on cancel or failure.
        /// </summary>
        private int? progress;
        private bool uploadSucceeded;
        /// <summary>
        /// True as soon as any validation message exists; this disables the upload button and marks
        /// the input as invalid.
        /// </summary>
        private bool isInvalid { get => ValidationErrors != null && ValidationErrors.Any(); }
        protected bool isStoppingFirmwareUpdate { get; set; }
        /// <summary>
        /// Starts true so that the first click flips it to false and starts an upload; a click
        /// during the upload flips it back to true and cancels. An upload that ends, or is
        /// rejected for size, sets it back to true.
        /// </summary>
        private bool doCancel = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Roles", "Admin, Manager");
            // The authentication context is ignored; the fragment just delegates to
            // BuildUploadContent.
            builder.AddAttribute(2, "ChildContent", new RenderFragment<AuthenticationState>(context => BuildUploadContent));
            builder.CloseComponent();
        }

        private void BuildUploadContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-block file-upload");
            builder.AddAttribute(5, "id", FileUploader.Id);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "input-group");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "input-group-prepend w-auto");
            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "type", "submit");
            builder.AddAttribute(12, "class", "btn " + FileUploader.ButtonClass + " w-100");
            builder.AddAttribute(13, "style", "font-size:inherit");
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnUploadFile));
            // SelectedFile stays set while an upload runs, so the button remains enabled and can
            // act as Cancel.
            builder.AddAttribute(15, "disabled", SelectedFile == null || isInvalid);
            builder.AddContent(16, FileUploader.DisplayText);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n                        ");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "custom-file");
            builder.OpenElement(20, "input");
            builder.AddAttribute(21, "id", "firmware-upload-input");
            builder.AddAttribute(22, "type", "file");
            builder.AddAttribute(23, "placeholder", "Drop a file here or click to browse");
            builder.AddAttribute(24, "class", "custom-file-input " + (isInvalid ? "is-invalid" : ""));
            // The file input is locked while progress has a value and no upload has succeeded,
            // i.e. during an upload.
            builder.AddAttribute(25, "disabled", progress.HasValue && !uploadSucceeded);
            builder.AddAttribute(26, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleFileSelected));
            builder.AddElementReferenceCapture(27, reference => FileInputElement = reference);
            builder.CloseElement();
            builder.AddMarkupContent(28, "\r\n                            ");
            builder.OpenElement(29, "label");
            builder.AddAttribute(30, "class", "custom-file-label");
            builder.AddAttribute(31, "for", "firmware-upload-input");
            builder.AddContent(32, SelectedFile != null ? SelectedFile.Name : "Drop file here or click browse");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (isInvalid)
            {
                foreach (string error in ValidationErrors)
                {
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "text-danger float-right pr-1 font-weight-bolder");
                    builder.AddContent(35, error);
                    builder.CloseElement();
                }
            }

            // The bar is hidden at 100 as well as when progress is null, so it disappears once
            // reading completes.
            if (progress.HasValue && progress < 100)
            {
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "progress");
                builder.AddAttribute(38, "style", "padding-top:10px;  height:25px;");
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "progress-bar");
                builder.AddAttribute(41, "role", "progressbar");
                builder.AddAttribute(42, "style", "width: " + progress + "%;");
                builder.AddAttribute(43, "aria-valuenow", progress);
                builder.AddAttribute(44, "aria-valuemin", "0");
                builder.AddAttribute(45, "aria-valuemax", "100");
                builder.AddContent(46, progress);
                builder.AddContent(47, "%");
                builder.CloseElement();
                builder.CloseElement();
            }

            if (uploadSucceeded)
            {
                builder.AddMarkupContent(48, "<span class=\"text-success float-right pr-1 font-weight-bolder\">Upload succeeded!</span>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(49, "\r\n    ");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "style", "margin-top: 35px;");
            // The spinner shows only while a stop is in progress and the node still has a pending
            // firmware version; the stop handler clears that version once the service call returns.
            if (isStoppingFirmwareUpdate && !string.IsNullOrEmpty(SelectedItem.PendingFirmwareVersion))
            {
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "style", "text-align: center");
                builder.OpenComponent<MatProgressCircle>(54);
                builder.AddAttribute(55, "Indeterminate", true);
                builder.AddAttribute(56, "Size", default(MatProgressCircleSize));
                builder.AddAttribute(57, "Style", "text-align:initial");
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(58, "button");
                builder.AddAttribute(59, "id", "firmware-stop");
                builder.AddAttribute(60, "class", "btn btn-outline-secondary w-100");
                builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNetworkStopFirmwareUpdate));
                builder.AddContent(62, "Stop Firmware Update");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Runs after every render rather than only the first, so the reader always points at the
        /// currently captured input element.
        /// </summary>
        protected override void OnAfterRender(bool isFirstRender)
        {
            FileReaderReference = _fileReaderService.CreateReference(FileInputElement);
        }

        /// <summary>
        /// Clears the previous upload's state before reading the new selection. If no file is
        /// found, everything stays cleared.
        /// </summary>
        private async Task HandleFileSelected()
        {
            progress = null;
            uploadSucceeded = false;
            SelectedFile = null;
            ValidationErrors = new List<string>();

            var file = (await FileReaderReference.EnumerateFilesAsync()).FirstOrDefault();

            if (file == null) return;

            SelectedFile = await file.ReadFileInfoAsync();

            // Size only adds a message here. Refusing an oversized file happens in OnUploadFile.
            if (SelectedFile.Size > MaxFileSize)
            {
                ValidationErrors.Add($"File too large. Max size: {200} MB.");
            }
            
            // Compared by exact equality with the browser-reported type, and only when
            // AllowedFileTypes is set.
            if (!string.IsNullOrEmpty(FileUploader.AllowedFileTypes) && SelectedFile.Type != FileUploader.AllowedFileTypes)
            {
                ValidationErrors.Add("Invalid file type. Expecting " + FileUploader.AllowedFileTypes);
            }

            // The file's extension is lowercased but the allowed entries are not, so allowed
            // entries must be written in lowercase to match.
            if (FileUploader.AllowedFileExtensions.Any() && !FileUploader.AllowedFileExtensions.Contains(SelectedFile.Name.GetExtension().ToLower()))
            {
                // With two allowed extensions, the message reads "Expecting one of " plus both
                // joined by ", ". With one, the prefix is left out.
                string oneOf = FileUploader.AllowedFileExtensions.Count > 1 ? "one of " : null;
                ValidationErrors.Add("Invalid file type. Expecting " + oneOf + string.Join(", ", FileUploader.AllowedFileExtensions));
            }

        }

        /// <summary>
        /// async void, so OnUploadFile returns without waiting for the dialog. The file name is
        /// read for the message before SelectedFile is cleared.
        /// </summary>
        private async void CancelUpload()
        {     
            progress = null;
            FileUploader.DisplayText = "Upload";
            var options = new ModalDialogOptions
            {
                Style = "liquid-modal-dialog alarm-modal-body",
                BackgroundClickToClose = true
            };

            var dialogParameters = new ModalDialogParameters()
            {
                { "AlertMessage", String.Format("Firmware '{0}' Upload Canceled.", SelectedFile.Name) }
            };

            await ModalDialog.ShowDialogAsync<AlertModal>("Firmware Canceled", options, dialogParameters);
            SelectedFile = null;
        }

        public async Task OnUploadFile()
        {
            // Trace: doCancel starts true, so the first click makes it false and starts reading. A
            // click during reading makes it true and takes the cancel branch. The still-running
            // first call then sees true in its loop and stops.
            doCancel = !doCancel;
            // Cancel button
            if (doCancel)
            {
                CancelUpload();
                return;
            }

            int countSize = 0;
            var file = (await FileReaderReference.EnumerateFilesAsync()).FirstOrDefault();
            if (file != null)
            {
                var fileInfo = await file.ReadFileInfoAsync();
                if (fileInfo.Size > MaxFileSize)
                {
                    // Resets the toggle so the next click starts again. The error message itself
                    // comes from the selection-time validation.
                    doCancel = true;
                    return;
                }

                using MemoryStream memoryStream = new MemoryStream();
                await using (var fs = await file.OpenReadAsync())
                {
                    byte[] buffer = new byte[4096];
                    int bytesRead;
                    // The flag is checked after each read. When a cancel is seen, the chunk just
                    // read is not written and the loop ends.
                    while ((bytesRead = await fs.ReadAsync(buffer, 0, buffer.Length)) != 0 && !doCancel)
                    {
                        memoryStream.Write(buffer, 0, bytesRead);
                        countSize += bytesRead;
                        // Decimal division keeps fractions. For example, 4096 of 16384 bytes gives
                        // 0.25 × 100 = 25, where integer division would give 0 until the end.
                        progress = (int)((decimal)countSize / fileInfo.Size * 100);
                        // The button label switches to Cancel to match the toggle, since the next
                        // click cancels.
                        FileUploader.DisplayText = "Cancel";
                        // Re-rendering after each chunk also yields to the UI, which is how a
                        // cancel click can be processed mid-read.
                        StateHasChanged();
                    }
                    // Skips the upload delegate entirely when the read was cancelled.
                    if (!doCancel)
                    {
                        try
                        {
                            await FileUploader.UploadFileAction(FileUploader.DeviceId, fileInfo.Name, memoryStream);
                            uploadSucceeded = true;
                        }
                        catch (Exception e)
                        {
                            // A failure hides the progress bar, unlocks the input and restores the
                            // label. The added message sets isInvalid, which disables the button.
                            progress = null;
                            FileUploader.DisplayText = "Upload";
                            ValidationErrors.Add("Upload Failed. " + e.Message);
                        }
                    }
                }
            }
            // Reached after success, failure, a cancelled read or no file. The toggle and
            // selection are reset, so the next click starts a fresh upload.
            doCancel = true;
            SelectedFile = null;
            
            OnUploadComplete();
        }

        protected async Task OnNetworkStopFirmwareUpdate()
        {
            // Task.Delay(1) yields so Blazor can render the spinner before the service call
            // starts.
            isStoppingFirmwareUpdate = true;
            await Task.Delay(1);

            await NetworkManagementService.StopNetworkFirmwareUpdate();
            // Clearing the pending version also makes the spinner condition false, so the stop
            // button returns on the next render.
            SelectedItem.PendingFirmwareVersion = null;

            isStoppingFirmwareUpdate = false;

            await Task.Delay(1);
            // Not awaited, so the parent refresh below does not wait for this re-render.
            InvokeAsync(() => StateHasChanged());  

            await OnNetworkStopFirmwareRefresh.InvokeAsync();
        }
    }
}
