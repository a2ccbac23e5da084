/*
 * Callbacks for a device's availability change and for T2000 card update completion with a success
 * flag.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global;

public interface IDeviceCommunicationStatusObserver
{
    void ProcessCommStatusChange(Guid deviceId, bool isAvailable);
    void ProcessT2000CardUpdateComplete(Guid deviceId, bool success);
}
