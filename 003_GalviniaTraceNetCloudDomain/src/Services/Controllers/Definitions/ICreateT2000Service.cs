/*
 * Declares CreateController where a nullable circuit count with no default comes before the
 * address.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateT2000Service
	{
		void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int? numberOfCircuits, int address);
	}
}
