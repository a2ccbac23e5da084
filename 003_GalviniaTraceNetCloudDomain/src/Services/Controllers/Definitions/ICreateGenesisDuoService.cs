/*
 * Declares CreateController taking only a controller id, a network device id and a name.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateGenesisDuoService
	{
		void CreateController(Guid controllerId, Guid networkDeviceId, string controllerName);
	}
}
