/*
 * Reads the browser's width and height by calling the JavaScript function getDimensions through
 * IJSRuntime and deserialising the result into BrowserDimension.
 */
using Microsoft.JSInterop;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class ScreenUtil(IJSRuntime jSRuntime)
{
    private readonly IJSRuntime _jSRuntime = jSRuntime;

    public async Task<BrowserDimension> GetDimensions()
    {
        var dimension = await _jSRuntime.InvokeAsync<BrowserDimension>("getDimensions");
        return dimension;
    }

    public class BrowserDimension
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
