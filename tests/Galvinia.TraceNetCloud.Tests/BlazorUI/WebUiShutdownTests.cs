/*
 * Starts the built web UI executable as a separate process on a fixed loopback port and posts an
 * app message to its event endpoint until the server accepts one. It then sends SIGTERM and
 * expects the process to exit within 20 seconds. The finally block kills the process if it is
 * still running, so a failed run leaves no server on port 5117.
 */
using System.Diagnostics;
using System.Text;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUI;

/// <summary>
/// The built web UI, started as README says, stops on SIGTERM after an event has arrived (the first
/// v1/event request builds the card replacement saga, whose queue thread must not keep it alive).
/// </summary>
public class WebUiShutdownTests
{
    [Fact]
    public async Task WebUi_StopsOnSigtermAfterAnEvent()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // BaseDirectory ends in bin/<configuration>/<framework>, so its parent's name, for example
        // Debug, selects the matching build of the web UI.
        var configuration = dir.Parent!.Name;
        while (!Directory.Exists(Path.Combine(dir.FullName, "012_GalviniaTraceNetCloudBlazorUI"))) dir = dir.Parent!;
        var project = Path.Combine(dir.FullName, "012_GalviniaTraceNetCloudBlazorUI", "src");
        var start = new ProcessStartInfo(Path.Combine(project, "bin", configuration, "net10.0", "Galvinia.TraceNetCloud.BlazorUI"), "--urls http://127.0.0.1:5117")
        {
            WorkingDirectory = project,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(start)!;
        process.BeginOutputReadLine();
        try
        {
            using var client = new HttpClient();
            var posted = false;
            // Up to 120 attempts one second apart give the server about two minutes to start;
            // refused connections while it boots are swallowed and retried.
            for (var i = 0; i < 120 && !posted; i++)
            {
                await Task.Delay(1000);
                var body = new StringContent("""{"messageHeader":"h","messagePriority":"High","messageText":"t"}""", Encoding.UTF8, "application/json");
                try { posted = (await client.PostAsync("http://127.0.0.1:5117/v1/event/appmessage", body)).IsSuccessStatusCode; }
                catch (HttpRequestException) { }
            }
            Assert.True(posted);

            // SIGTERM is sent by running kill as a child process, so this test needs a Unix-like
            // system with kill on the path.
            Process.Start("kill", $"-TERM {process.Id}")!.WaitForExit();

            // WaitForExit returns false if the process is still alive after 20 seconds, which
            // fails the assertion.
            Assert.True(process.WaitForExit(20000));
        }
        finally
        {
            if (!process.HasExited) process.Kill();
        }
    }
}
