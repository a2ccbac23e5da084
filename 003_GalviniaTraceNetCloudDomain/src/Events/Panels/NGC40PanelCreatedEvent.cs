/*
 * PanelCreatedEvent for an NGC40Panel; because ToPanelChangedMessage uses GetType(), the message's
 * EventType reads "NGC40PanelCreatedEvent".
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class NGC40PanelCreatedEvent : PanelCreatedEvent
{
    public NGC40PanelCreatedEvent(NGC40Panel panel) : base(panel)
    {
    }
}
