/*
 * Immutable row of the message center SQL for one location and notification bucket. It holds the
 * total and new alarm counts and the latest update time, which is null only when every grouped row
 * lacks an update time.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;

public class MessageCenterDataView(Guid locationId, string locationName, string notificationType, int totalNotificationCount, int newNotificationCount, DateTimeOffset? lastNotificationOccurredAt)
{
    public Guid LocationId { get; } = locationId;
    public string LocationName { get; } = locationName;
    public string NotificationType { get; } = notificationType;
    public int TotalNotificationCount { get; } = totalNotificationCount;
    public int NewNotificationCount { get; } = newNotificationCount;
    public DateTimeOffset? LastNotificationOccurredAt { get; } = lastNotificationOccurredAt;
}
