/*
 * Declares setting a firmware date on a device found by external id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface ISetDeviceFirmwareDateService
	{
	    void SetDeviceFirmwareDate(string externalId, DateTimeOffset firmwareDate);
	}
}
