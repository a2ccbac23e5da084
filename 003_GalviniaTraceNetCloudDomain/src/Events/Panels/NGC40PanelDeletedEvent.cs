/*
 * PanelDeletedEvent for an NGC40Panel; through GetType(), the panel-changed message's EventType
 * becomes "NGC40PanelDeletedEvent".
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class NGC40PanelDeletedEvent : PanelDeletedEvent
{
    public NGC40PanelDeletedEvent(NGC40Panel deletedPanel) : base(deletedPanel)
    {
    }
}
