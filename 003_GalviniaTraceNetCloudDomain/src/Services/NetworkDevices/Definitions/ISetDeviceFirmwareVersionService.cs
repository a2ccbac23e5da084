/*
 * Declares setting a firmware version string on a device found by external id.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface ISetDeviceFirmwareVersionService
    {
        void SetDeviceFirmwareVersion(string externalId, string firmwareVersion);
    }
}
