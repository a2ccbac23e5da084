/*
 * Starts the web program with its Identity set-up on a loopback port and serves the Identity Razor
 * pages over HTTP to a real HttpClient. The identity context is moved to one in-memory SQLite
 * connection that stays open for the test's lifetime. Before start, the seeded admin is given an
 * e-mail and a known password. Each test then walks the pages as a browser would: GET a page,
 * scrape its antiforgery token, POST the form, and read where the redirects ended. The client's
 * cookies carry the sign-in between requests.
 */
using System.Net;
using System.Text.RegularExpressions;
using Galvinia.TraceNetCloud.BlazorUI;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUI;

/// <summary>
/// The Identity area's own pages, served over HTTP by the web program's services and Identity set-up
/// (Program.AddServices, IdentityHostingStartup), its identity store on SQLite in memory.
/// </summary>
public sealed class IdentityPagesTests : IAsyncLifetime
{
    /// <summary>
    /// Must equal the id of the admin that EnsureCreated seeds; FindByIdAsync below is not checked
    /// for null.
    /// </summary>
    private const string AdminId = "63d1ea67-c273-426a-8a91-24e46cef1666";
    private const string AdminPassword = "Heat-Trace1";
    /// <summary>
    /// An in-memory SQLite database lives only while a connection to it is open. This one is opened
    /// first in InitializeAsync and closed last in DisposeAsync, and every context is given the
    /// same connection.
    /// </summary>
    private readonly SqliteConnection _identityDb = new("DataSource=:memory:");
    private WebApplication _app = null!;
    private HttpClient _client = null!;

    public async Task InitializeAsync()
    {
        _identityDb.Open();
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ApplicationName = typeof(Program).Assembly.GetName().Name });
        // Port 0 on loopback: the system picks a free port, which _app.Urls reports after start.
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 0));
        new IdentityHostingStartup().Configure(builder.WebHost);
        Program.AddServices(builder.Services);
        // EF Core's AddDbContext only tries to add the options, so the options registered by
        // AddServices must be removed first; otherwise the SQLite options would be ignored.
        builder.Services.RemoveAll<DbContextOptions<TraceNetIdentityContext>>();
        builder.Services.AddDbContext<TraceNetIdentityContext>(o => o.UseSqlite(_identityDb));
        _app = builder.Build();
        // Routing, then authentication, then authorization: the signed-in user must be known
        // before a page's authorization runs, so that an anonymous request is sent to the login
        // page.
        _app.UseRouting();
        _app.UseAuthentication();
        _app.UseAuthorization();
        _app.MapRazorPages();
        using (var scope = _app.Services.CreateScope())
        {
            // Creates the schema from the model, with its seeded rows, on the open in-memory
            // connection.
            scope.ServiceProvider.GetRequiredService<TraceNetIdentityContext>().Database.EnsureCreated();
            // The seeded admin's password hash is a placeholder: the admin is given a password here, and
            // the e-mail that the unique-email rule asks of every user that UserManager saves.
            var users = scope.ServiceProvider.GetRequiredService<UserManager<TraceNetIdentityUser>>();
            var admin = (await users.FindByIdAsync(AdminId))!;
            admin.Email = "admin@example.com";
            // UserManager refuses to add a password to a user that already has one, so the
            // existing hash is removed first.
            await users.RemovePasswordAsync(admin);
            await users.AddPasswordAsync(admin, AdminPassword);
        }
        await _app.StartAsync();
        // HttpClient's default handler follows redirects and keeps cookies, which the sign-in and
        // antiforgery checks in the tests depend on.
        _client = new HttpClient { BaseAddress = new Uri(_app.Urls.First()) };
    }

    public async Task DisposeAsync()
    {
        _client.Dispose();
        await _app.DisposeAsync();
        _identityDb.Dispose();
    }

    [Fact]
    public async Task An_account_manager_sees_the_users_opens_a_profile_and_saving_it_returns_to_the_users()
    {
        var login = await _client.GetAsync("/Identity/Account/Manage/ManageUsers");
        // After redirects, RequestMessage holds the final request, so its path tells where an
        // anonymous user ended up.
        Assert.Equal("/Identity/Account/Login", login.RequestMessage!.RequestUri!.AbsolutePath);
        // The login page's own URL still carries the return address, so a successful sign-in is
        // expected to come back to ManageUsers.
        var signedIn = await PostLoginAsync(login, AdminPassword);

        Assert.Equal("/Identity/Account/Manage/ManageUsers", signedIn.RequestMessage!.RequestUri!.AbsolutePath);
        Assert.Contains($"<a href=\"/Identity/Account/Manage/UserProfile?id={AdminId}\">admin</a>", await signedIn.Content.ReadAsStringAsync());
        var profile = await _client.GetStringAsync($"/Identity/Account/Manage/UserProfile?id={AdminId}");
        Assert.Contains("value=\"Genesis Server Admin\"", profile);
        Assert.Contains("<option selected=\"selected\">Admin</option>", profile);

        // The token is scraped from the profile page just served; the matching antiforgery cookie
        // from that GET is already in the client.
        var saved = await _client.PostAsync($"/Identity/Account/Manage/UserProfile", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = Regex.Match(profile, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value,
            ["Input.Id"] = AdminId, ["Input.FullName"] = "Site Admin", ["Input.Email"] = "admin@example.com", ["Input.SelectedRole"] = "Admin",
        }));

        // Saving is expected to redirect to the user list with a status message and the new full
        // name.
        Assert.Equal("/Identity/Account/Manage/ManageUsers", saved.RequestMessage!.RequestUri!.AbsolutePath);
        var users = await saved.Content.ReadAsStringAsync();
        Assert.Contains("User profile has been updated", users);
        Assert.Contains("<td>Site Admin</td>", users);
    }

    [Fact]
    public async Task A_wrong_password_stays_on_the_login_page_signed_out()
    {
        var rejected = await PostLoginAsync(await _client.GetAsync("/Identity/Account/Login"), "Wrong-Pass1");

        Assert.Equal("/Identity/Account/Login", rejected.RequestMessage!.RequestUri!.AbsolutePath);
        Assert.Contains("Invalid login attempt.", await rejected.Content.ReadAsStringAsync());
        // A failed login sets no auth cookie, so the protected page still redirects to Login.
        Assert.Equal("/Identity/Account/Login", (await _client.GetAsync("/Identity/Account/Manage/ManageUsers")).RequestMessage!.RequestUri!.AbsolutePath);
    }

    /// <summary>Posts the login form the page served, with the admin's user name.</summary>
    private async Task<HttpResponseMessage> PostLoginAsync(HttpResponseMessage loginPage, string password) =>
        await _client.PostAsync(loginPage.RequestMessage!.RequestUri, new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["__RequestVerificationToken"] = Regex.Match(await loginPage.Content.ReadAsStringAsync(), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value,
            ["Input.UserName"] = "admin", ["Input.Password"] = password,
        }));
}
