/*
 * Declares setting the availability flag of a sensor found by external id.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions
{
	public interface IUpdateSensorAvailabilityService
	{
		void UpdateSensorAvailability(string externalId, bool isAvailable);
	}
}
