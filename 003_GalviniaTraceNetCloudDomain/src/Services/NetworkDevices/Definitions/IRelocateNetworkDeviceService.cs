/*
 * Declares moving a network device to a location id, which may be null.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IRelocateNetworkDeviceService
	{
		void RelocateNetworkDevice(Guid networkDeviceId, Guid? newLocationId);
	}
}
