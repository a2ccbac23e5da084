/*
 * Declares deleting a network device by its Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IDeleteNetworkDeviceService
	{
		void DeleteNetworkDevice(Guid networkDeviceId);
	}
}
