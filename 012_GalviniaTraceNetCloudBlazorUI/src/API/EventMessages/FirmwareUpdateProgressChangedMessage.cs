/*
 * Body of the firmware-progress route. Progress is a plain int with no range enforced here, and
 * version and status arrive as strings; the whole object goes to its hub.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

public class FirmwareUpdateProgressChangedMessage : IEventMessage
{
    public string ExternalId { get; set; }

    public Guid DeviceId { get; set; }
                
    public int Progress { get; set; }

    public DateTimeOffset ProgressUpdatedDate { get; set; }

    public string FirmwareVersion { get; set; }

    public string UpdateStatus { get; set; }
}
