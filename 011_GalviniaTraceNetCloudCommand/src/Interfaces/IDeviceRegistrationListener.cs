/*
 * Callback given a device's GUID, external ID and new status when registration changes.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Command.Interfaces
{
	public interface IDeviceRegistrationListener
	{
		void DeviceRegistrationChanged(Guid deviceId, string externalId, DeviceRegistrationStatus newStatus);
	}
}
