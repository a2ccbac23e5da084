/*
 * Declares CreateController with the same three arguments as the Genesis Duo creation contract.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateGenesisDuoWithLimiterService
	{
		void CreateController(Guid controllerId, Guid networkDeviceId, string controllerName);
	}
}
