/*
 * Declares CreateController taking only ids, a name and an address, with no circuit numbering
 * argument.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateTC201Service
	{
		void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address);
	}
}
