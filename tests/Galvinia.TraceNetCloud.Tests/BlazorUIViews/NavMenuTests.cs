/*
 * Renders the navigation menu against an in-memory SQLite identity database and fixed query
 * answers, and checks that the notifications badge shows the new-notification count rather than
 * the total. With a total of 3 and 2 new, the badge must read 2.
 */
using Bunit;
using Galvinia.TraceNetCloud.BlazorUI.Areas.Identity.Data;
using Galvinia.TraceNetCloud.BlazorUI.Shared;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.BlazorUIViews;

/// <summary>
/// The navigation bar in the layout's header, its identity store on SQLite in memory and its menus'
/// queries answered.
/// </summary>
public sealed class NavMenuTests : ViewTestContext
{
    [Fact]
    public void The_notifications_menu_shows_the_message_centre_count_of_new_alarms()
    {
        // An in-memory SQLite database exists only while its connection is open, so one opened
        // connection is shared with the context and disposed when the test ends.
        using var identityDb = new SqliteConnection("DataSource=:memory:");
        identityDb.Open();
        Services.AddDbContext<TraceNetIdentityContext>(o => o.UseSqlite(identityDb));
        Answer<GetActiveSystemAlertQuery, ActiveSystemAlertView>(_ => new());
        Answer<GetMessageCenterDataQuery, MessageCenterView>(_ => new MessageCenterView { ActiveAlarm = new MessageCenterMenuItem { TotalNotificationCount = 3, NewNotificationCount = 2 } });
        // Creates the identity schema in that database before the menu runs its first query
        // against it.
        Services.GetRequiredService<TraceNetIdentityContext>().Database.EnsureCreated();

        var menu = RenderComponent<NavMenu>();

        Assert.Equal("2", menu.Find("#notificationButton .badge").TextContent);
    }
}
