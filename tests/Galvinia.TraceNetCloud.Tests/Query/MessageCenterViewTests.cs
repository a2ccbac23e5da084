/*
 * Feeds hand-built grouped rows into two menu items of a MessageCenterView and checks how each
 * item filters, totals and dates them.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;
using Xunit;

namespace Galvinia.TraceNetCloud.Tests.Query;

/// <summary>
/// The message center menu as GetMessageCenterDataQueryHandler fills it from its grouped rows
/// (one row per location and notification type), without the database.
/// </summary>
public class MessageCenterViewTests
{
    private static readonly Guid North = Guid.NewGuid();
    private static readonly Guid South = Guid.NewGuid();

    [Fact]
    public void Menu_item_sums_its_own_type_per_location_and_keeps_the_latest_time()
    {
        var older = new DateTimeOffset(2024, 5, 1, 8, 0, 0, TimeSpan.Zero);
        var newer = older.AddHours(3);
        // The AcknowledgedAlarm row is the newest and largest, but it belongs to another type, so
        // ActiveAlarm must ignore it.
        var rows = new[]
        {
            new MessageCenterDataView(North, "North", "ActiveAlarm", 4, 1, older),
            new MessageCenterDataView(South, "South", "ActiveAlarm", 2, 2, newer),
            new MessageCenterDataView(South, "South", "AcknowledgedAlarm", 7, 0, newer.AddHours(1)),
        };

        var menu = new MessageCenterView();
        menu.ActiveAlarm.LoadData(rows);
        menu.CommsError.LoadData(rows);

        // The total is 4 + 2 from the two ActiveAlarm rows and the new count is 1 + 2 = 3. The
        // latest time is newer, not the later AcknowledgedAlarm time.
        Assert.Equal(6, menu.ActiveAlarm.TotalNotificationCount);
        Assert.Equal(3, menu.ActiveAlarm.NewNotificationCount);
        Assert.Equal(newer, menu.ActiveAlarm.LatestNotificationOccurredAt);
        Assert.Equal(new[] { "North", "South" }, menu.ActiveAlarm.SubmenuItems.Select(o => o.LocationName));

        // With no CommsError rows, the item keeps zero counts, an empty submenu and
        // DateTimeOffset.MinValue as its latest time.
        Assert.Equal(0, menu.CommsError.TotalNotificationCount);
        Assert.Empty(menu.CommsError.SubmenuItems);
        Assert.Equal(DateTimeOffset.MinValue, menu.CommsError.LatestNotificationOccurredAt);
    }
}
