/*
 * Declares recording a firmware version string, with a timestamp, for a device found by external
 * id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
	public interface IAddDeviceFirmwareVersionService
	{
		void AddDeviceFirmwareVersion(string externalId, string firmwareVersion, DateTimeOffset timeStamp);
	}
}
