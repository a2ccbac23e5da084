using Blazor.ModalDialog;
using MatBlazor;
using Microsoft.AspNetCore.Components.Authorization;
using Tewr.Blazor.FileReader;
using Galvinia.Logging.IoC;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using Galvinia.TraceNetCloud.BlazorUI.IoC;
using Galvinia.TraceNetCloud.BlazorUI.Security;
using Galvinia.TraceNetCloud.Command.IoC;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.IoC;
using Galvinia.TraceNetCloud.Data.EntityFramework.IoC;
using Galvinia.TraceNetCloud.Domain.IoC;
using Galvinia.TraceNetCloud.Query.IoC;
using Galvinia.Util.IoC;

namespace Galvinia.TraceNetCloud.BlazorUI;

/// <summary>
/// Starts the web UI: the Blazor Server pages, the Identity pages and the v1/event API.
/// </summary>
public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        // Serves wwwroot and the referenced packages' _content files from their build folders in
        // every environment.
        builder.WebHost.UseStaticWebAssets();
        new IdentityHostingStartup().Configure(builder.WebHost);

        AddServices(builder.Services);

        var app = builder.Build();

        app.UseStaticFiles();
        app.UseRouting();
        app.UseAuthentication();
        app.UseAuthorization();

        app.MapControllers();
        app.MapRazorPages();
        app.MapBlazorHub();
        app.MapFallbackToPage("/_Host");
        // The database error message in this path may hold dots, which the plain fallback takes
        // for a file name.
        app.MapFallbackToPage("/DatabaseConnectionError/{*message}", "/_Host");

        app.Warmup();
        app.Run();
    }

    /// <summary>
    /// Everything the pages, the API and the other parts' services need.
    /// </summary>
    public static void AddServices(IServiceCollection services)
    {
        services.AddRazorPages();
        services.AddServerSideBlazor();
        // The event messages carry no nullable annotations: a field the sender leaves out or sends
        // as null is not a validation error.
        services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true);
        services.AddMemoryCache();

        services.AddConfiguration();
        services.AddLogHelper();
        services.AddCoreServices();
        services.AddUtilityServices();
        services.AddEntityFrameworkRepositories();
        services.AddDomainServices();
        services.AddCommandHandlers();
        services.AddQueryHandlers();
        services.AddBlazorServices();

        services.AddScoped<IUserProvider, UserProvider>();
        services.AddScoped<AuthenticationStateProvider, RevalidatingIdentityAuthenticationStateProvider<TraceNetIdentityUser>>();

        services.AddMatToaster();
        services.AddModalDialog();
        services.AddFileReaderService();
    }
}
