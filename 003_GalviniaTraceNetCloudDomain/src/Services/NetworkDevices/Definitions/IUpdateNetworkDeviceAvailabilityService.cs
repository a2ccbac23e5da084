/*
 * Declares setting the availability flag of a network device found by external id.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IUpdateNetworkDeviceAvailabilityService
	{
		void UpdateNetworkDeviceAvailability(string externalId, bool isAvailable);
	}
}
