// Stand-in for the Tewr.Blazor.FileReader package: reads files chosen in an <input type="file">
// element through JavaScript interop (IFileReaderService and its registration).
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Tewr.Blazor.FileReader;

public interface IFileReaderService
{
    IFileReaderRef CreateReference(ElementReference inputElement);
}

public interface IFileReaderRef
{
    Task<IEnumerable<IFileReference>> EnumerateFilesAsync();
}

public interface IFileReference
{
    Task<IFileInfo> ReadFileInfoAsync();
    Task<Stream> OpenReadAsync();
}

public interface IFileInfo
{
    string Name { get; }
    long Size { get; }
    string Type { get; }
}

internal class FileInfo : IFileInfo
{
    public string Name { get; set; }
    public long Size { get; set; }
    public string Type { get; set; }
}

internal class FileReaderService : IFileReaderService
{
    private readonly IJSRuntime _jsRuntime;
    private Task<IJSObjectReference> _module;

    public FileReaderService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    internal Task<IJSObjectReference> Module =>
        _module ??= _jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Tewr.Blazor.FileReader/filereader.js").AsTask();

    public IFileReaderRef CreateReference(ElementReference inputElement) => new FileReaderRef(this, inputElement);
}

internal class FileReaderRef : IFileReaderRef
{
    private readonly FileReaderService _service;
    private readonly ElementReference _element;

    public FileReaderRef(FileReaderService service, ElementReference element)
    {
        _service = service;
        _element = element;
    }

    public async Task<IEnumerable<IFileReference>> EnumerateFilesAsync()
    {
        var module = await _service.Module;
        var count = await module.InvokeAsync<int>("count", _element);
        return Enumerable.Range(0, count).Select(i => (IFileReference)new FileReference(_service, _element, i)).ToList();
    }
}

internal class FileReference : IFileReference
{
    private readonly FileReaderService _service;
    private readonly ElementReference _element;
    private readonly int _index;

    public FileReference(FileReaderService service, ElementReference element, int index)
    {
        _service = service;
        _element = element;
        _index = index;
    }

    public async Task<IFileInfo> ReadFileInfoAsync()
    {
        var module = await _service.Module;
        return await module.InvokeAsync<FileInfo>("info", _element, _index);
    }

    public async Task<Stream> OpenReadAsync()
    {
        var module = await _service.Module;
        var content = await module.InvokeAsync<IJSStreamReference>("content", _element, _index);
        return await content.OpenReadStreamAsync(long.MaxValue);
    }
}

public static class FileReaderServiceCollectionExtensions
{
    /// <summary>
    /// This stub's registration takes no arguments, whereas the library's registration also accepts
    /// a callback that sets the file reader's options.
    /// </summary>
    public static IServiceCollection AddFileReaderService(this IServiceCollection services)
    {
        services.AddScoped<IFileReaderService, FileReaderService>();
        return services;
    }
}
