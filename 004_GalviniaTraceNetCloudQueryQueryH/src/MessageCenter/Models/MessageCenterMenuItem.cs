/*
 * Aggregates the per-location rows of one notification type into menu totals and submenu entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Models;

public class MessageCenterMenuItem
{
    public NotificationType Type { get; set; }
    public int TotalNotificationCount { get; set; }
    public int NewNotificationCount { get; set; }
    public DateTimeOffset LatestNotificationOccurredAt { get; set; } = DateTimeOffset.UtcNow;
    public List<MessageCenterSubmenuItem> SubmenuItems { get; set; } = [];

    /// <summary>
    /// Resets the counts and sets the latest time to MinValue, so an empty input reports zero and
    /// MinValue rather than the construction time. Rows are filtered to this Type, their counts are
    /// summed and the latest non-null time is kept. For example, rows (2 total, 1 new, 09:00) and
    /// (3, 0, 10:00) give 5, 1 and 10:00, plus one submenu entry per row.
    /// </summary>
    public void LoadData(IEnumerable<MessageCenterDataView> data)
    {
        TotalNotificationCount = 0;
        NewNotificationCount = 0;
        LatestNotificationOccurredAt = DateTimeOffset.MinValue;

        foreach (var row in data.Where(o => o.NotificationType == Type.ToString()))
        {
            TotalNotificationCount += row.TotalNotificationCount;
            NewNotificationCount += row.NewNotificationCount;

            if (row.LastNotificationOccurredAt.HasValue && row.LastNotificationOccurredAt.Value > LatestNotificationOccurredAt)
            {
                LatestNotificationOccurredAt = row.LastNotificationOccurredAt.Value;
            }

            SubmenuItems.Add(new MessageCenterSubmenuItem(row));
        }
    }
}
