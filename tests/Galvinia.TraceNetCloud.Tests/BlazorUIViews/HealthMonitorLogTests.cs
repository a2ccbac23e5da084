using System.IO.Compression;
using Bunit;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUIViews;

[CollectionDefinition(nameof(WorkingDirectory), DisableParallelization = true)]
public sealed class WorkingDirectory;

/// <summary>
/// The health page's log download with the program's own logging (nlog.config, copied beside the
/// binary). It changes the process's working directory, so it runs alone.
/// </summary>
[Collection(nameof(WorkingDirectory))]
public sealed class HealthMonitorLogTests : ViewTestContext
{
    [Fact]
    public void Download_logs_zips_the_log_written_today()
    {
        var line = $"health page log {Guid.NewGuid()}";
        var previous = Environment.CurrentDirectory;
        // The web UI runs in its project folder (dotnet run), not beside its binary.
        Environment.CurrentDirectory = Directory.CreateTempSubdirectory().FullName;
        try
        {
            Answer<GetActiveSystemAlertQuery, ActiveSystemAlertView>(_ => new());
            Services.GetRequiredService<ILogHelper>().Log(line);
            LogManager.Flush();
            var page = RenderComponent<HealthMonitorPage>();

            page.Find("#logs-from").Change(DateTime.Today.ToString("yyyy-MM-dd"));
            page.Find("#logs-to").Change(DateTime.Today.ToString("yyyy-MM-dd"));
            page.Find("button.btn-primary").Click();

            page.WaitForAssertion(() => JSInterop.VerifyInvoke("largeDownloadAsFile"));
            var zip = new ZipArchive(new MemoryStream((byte[])JSInterop.VerifyInvoke("largeDownloadAsFile").Arguments[1]!));
            Assert.Contains(zip.Entries, e => new StreamReader(e.Open()).ReadToEnd().Contains(line));
        }
        finally
        {
            Directory.Delete(Environment.CurrentDirectory, true);
            Environment.CurrentDirectory = previous;
        }
    }

    /// <summary>The page without its service list, which asks Windows for its services.</summary>
    private sealed class HealthMonitorPage : Galvinia.TraceNetCloud.BlazorUI.Pages.HealthMonitor
    {
        protected override Task OnInitializedAsync() => Task.CompletedTask;
    }
}
