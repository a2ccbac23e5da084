/*
 * Body of the panel-changed route. EventName and every panel field are strings, passed whole to
 * its hub.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class PanelChangedMessage : IEventMessage
{
    public string EventName { get; set; }

    public string PanelId { get; set; }

    public string PanelType { get; set; }

    public string PanelName { get; set; }
}
