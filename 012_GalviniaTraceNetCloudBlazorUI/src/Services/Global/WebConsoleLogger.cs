using System.Threading.Tasks;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global;

public class WebConsoleLogger : IWebConsoleLogger
{
    private readonly IJSRuntime _jsRuntime;

    private readonly bool _loggingEnabled;

    public WebConsoleLogger(IJSRuntime jsRuntime, IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        _jsRuntime = jsRuntime;
        // Read once at construction; configuration changes after that have no effect on this
        // instance.
        _loggingEnabled = genesisServerSettingsProvider.GetConfigSettings().BlazorUISettings.LoggingEnabled;
    }

    //  Introducing this overload in order to provide a way to have fire and forget calls which don't lock up the 
    //  UI thread for the duration of the log operation. This is especially useful when logging possibly large
    //  amounts of data to the web console such as when logging the request body and response of a highly
    //  repetitive API call where we don't want to slow down the thread with a needlessly await call.
    public void Log(object message)
    {
        // The task is not awaited, so callers do not wait and any failure stays inside LogAsync.
        Task.Run(() => LogAsync(message));
    }

    public async Task LogAsync(object message)
    {
        try
        {
            // When logging is disabled nothing is serialized or sent.
            if (_loggingEnabled)
            {
                // The message is sent as a JSON string, so the console shows serialized text
                // rather than a live object.
                await _jsRuntime.InvokeVoidAsync("console.log", JsonConvert.SerializeObject(message));
            }
        }
        catch
        {
            // ignored
        }
    }
}
