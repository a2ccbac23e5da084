// Stand-in for the BlazorInputFile package: <InputFile OnChange=...> giving IFileListEntry[],
// handed on to ASP.NET Core's own InputFile.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorInputFile;

/// <summary>
/// A file chosen in the browser; Data reads its content from the browser.
/// </summary>
public interface IFileListEntry
{
    string Name { get; }
    long Size { get; }
    Stream Data { get; }
}

internal class FileListEntry : IFileListEntry
{
    private readonly IBrowserFile _file;
    private Stream _data;

    public FileListEntry(IBrowserFile file)
    {
        _file = file;
    }

    public string Name => _file.Name;
    public long Size => _file.Size;
    public Stream Data => _data ??= _file.OpenReadStream(long.MaxValue);
}

public class InputFile : ComponentBase
{
    /// <summary>
    /// The most files one change hands on.
    /// </summary>
    private const int MaximumFileCount = 100;

    [Parameter]
    public EventCallback<IFileListEntry[]> OnChange { get; set; }

    /// <summary>
    /// Other attributes (multiple, accept, disabled, style, ...) go to the input element.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public IDictionary<string, object> AdditionalAttributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Microsoft.AspNetCore.Components.Forms.InputFile>(0);
        builder.AddMultipleAttributes(1, AdditionalAttributes);
        builder.AddComponentParameter(2, nameof(Microsoft.AspNetCore.Components.Forms.InputFile.OnChange),
            EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnInputFileChange));
        builder.CloseComponent();
    }

    private Task OnInputFileChange(InputFileChangeEventArgs e)
    {
        var files = e.GetMultipleFiles(MaximumFileCount).Select(f => (IFileListEntry)new FileListEntry(f)).ToArray();
        return OnChange.InvokeAsync(files);
    }
}
