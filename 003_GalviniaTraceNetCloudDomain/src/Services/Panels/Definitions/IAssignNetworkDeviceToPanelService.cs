/*
 * Declares assigning a network device to a panel, with both given by Guid.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IAssignNetworkDeviceToPanelService
	{
		void AssignNetworkDevice(Guid panelId, Guid networkDeviceId);
	}
}
