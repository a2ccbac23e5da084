/*
 * One location's line under a menu item, copied from a single grouped SQL row.
 */
using System;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Models;

public class MessageCenterSubmenuItem
{
    public Guid LocationId { get; set; }
    public string LocationName { get; set; }
    public int TotalNotificationCount { get; set; }
    public int NewNotificationCount { get; set; }
    public DateTimeOffset LatestNotificationOccurredAt { get; set; } = DateTimeOffset.UtcNow;

    public MessageCenterSubmenuItem(MessageCenterDataView data)
    {
        LocationId = data.LocationId;
        LocationName = data.LocationName;
        TotalNotificationCount = data.TotalNotificationCount;
        NewNotificationCount = data.NewNotificationCount;
        // The property initializer has already run, so a null row time falls back to this object's
        // construction time in UTC.
        LatestNotificationOccurredAt = data.LastNotificationOccurredAt ?? LatestNotificationOccurredAt;
    }
}
