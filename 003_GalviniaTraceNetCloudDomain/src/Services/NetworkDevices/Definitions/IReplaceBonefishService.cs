/*
 * Declares Replace, which takes a network device's Guid and a new external id string.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface IReplaceBonefishService
	{
        void Replace(Guid networkDeviceId, string newExternalId);
	}
}
