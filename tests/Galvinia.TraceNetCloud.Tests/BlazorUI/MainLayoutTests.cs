/*
 * Renders the main layout with bUnit against the service registrations the web program uses, and
 * checks two behaviours. With no reachable database, rendering alone navigates to the database
 * error route with a message appended to the path. An app message handed to the event hub,
 * resolved from the same container as the layout, shows up as a danger toast. The constructor
 * registers everything before any test renders, because bUnit does not accept new registrations
 * once the container has been resolved from.
 */
using Blazor.ModalDialog;
using Bunit;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.IoC;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.BlazorUI.Shared;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using MatBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUI;

/// <summary>
/// The layout every page renders in, with its services wired as Program wires them and the
/// settings pair of settings/ (SQL Server on localhost, absent here).
/// </summary>
public sealed class MainLayoutTests : TestContext
{
    public MainLayoutTests()
    {
        Services.AddLogging();
        Services.AddConfiguration();
        Services.AddLogHelper();
        Services.AddCoreServices();
        Services.AddEntityFrameworkRepositories();
        Services.AddBlazorServices();
        Services.AddMatToaster();
        Services.AddModalDialog();
        // Loose mode makes the layout's JavaScript interop calls return defaults instead of
        // failing on calls the test never set up.
        JSInterop.Mode = JSRuntimeMode.Loose;
    }

    [Fact]
    public void Without_the_database_the_layout_sends_the_browser_to_the_error_page()
    {
        // bUnit's navigation manager records the target URI instead of leaving the page, so the
        // redirect made during initialization can be read back afterwards.
        RenderComponent<MainLayout>();

        var uri = Services.GetRequiredService<NavigationManager>().Uri;
        Assert.Contains("/DatabaseConnectionError/", uri);
        // The URI must run past the end of the error route prefix, so a bare
        // '/DatabaseConnectionError/' with nothing after it fails the test.
        Assert.True(uri.Length > uri.IndexOf("/DatabaseConnectionError/") + "/DatabaseConnectionError/".Length, "the error message follows in the path");
    }

    [Fact]
    public void An_app_message_posted_to_its_hub_shows_as_a_toast_in_the_open_layout()
    {
        var layout = RenderComponent<MainLayout>();

        Services.GetRequiredService<AppMessageEventHub>().ProcessNewEventMessage(
            new AppMessage { MessageHeader = "Broker", MessageText = "Queue backed up", MessagePriority = "Danger" });

        // The toast can appear after the hub call returns, so the check is retried until the
        // markup shows up or bUnit's wait times out.
        layout.WaitForAssertion(() =>
        {
            var toast = layout.Find(".mat-toast-danger");
            Assert.Contains("Broker", toast.TextContent);
            Assert.Contains("Queue backed up", toast.TextContent);
        });
    }
}
