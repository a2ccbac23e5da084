/*
 * Declares CreateController with an optional panel id, an address, and a startingCircuitNumber
 * that defaults to null.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateTCM2Service
	{
		void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, int address, int? startingCircuitNumber = null);
	}
}
