/*
 * Holds the three top-level message center menus, each created with its Type already set so
 * LoadData picks out the matching rows; the handler fills them from the grouped query results.
 */
using Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Models;
using Galvinia.TraceNetCloud.Query.Enumerations;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.MessageCenter.Views;

public class MessageCenterView {
    public MessageCenterMenuItem ActiveAlarm { get; set; } = new MessageCenterMenuItem{ Type = NotificationType.ActiveAlarm };
    public MessageCenterMenuItem AcknowledgedAlarm { get; set; } = new MessageCenterMenuItem{ Type = NotificationType.AcknowledgedAlarm };
    public MessageCenterMenuItem CommsError { get; set; } = new MessageCenterMenuItem{ Type = NotificationType.CommsError };
}
