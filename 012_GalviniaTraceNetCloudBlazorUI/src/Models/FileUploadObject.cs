/*
 * Configures one file-upload control: element id, button text and CSS class with defaults, target
 * device id, accepted types and extensions, and an async callback taking the device id, a string
 * and a MemoryStream.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

public class FileUploadObject
{
    public string Id { get; set; } = "file-upload";
    public string DisplayText { get; set; } = "Upload File";
    public string ButtonClass { get; set; } = "btn-secondary";
    public Guid DeviceId { get; set; }
    public string AllowedFileTypes { get; set; }
    public HashSet<string> AllowedFileExtensions { get; set; } = new();
    public Func<Guid, string, MemoryStream, Task> UploadFileAction { get; set; }
    public string Category { get; set; }
}
