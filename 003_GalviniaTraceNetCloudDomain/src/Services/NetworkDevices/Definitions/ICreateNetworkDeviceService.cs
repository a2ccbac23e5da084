/*
 * Declares three creation methods: CreateSwordfish, CreateBonefish and CreateVirtualBridge. Each
 * takes a caller-chosen Guid, an external id, a name and a nullable location id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions
{
	public interface ICreateNetworkDeviceService
	{
		void CreateSwordfish(Guid swordfishId, string externalId, string name, Guid? commandLocationId);

		void CreateBonefish(Guid bonefishId, string externalId, string name, Guid? locationId);

        void CreateVirtualBridge(Guid bonefishId, string externalId, string name, Guid? locationId);
    }
}
