/*
 * Declares CreateLimiter, which takes the parent PanelBase object itself rather than its id and
 * returns the created Limiter instead of void. startingCircuitNumber defaults to null.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateLimiterService
	{
		Limiter CreateLimiter(Guid limiterId, PanelBase panelBase, Guid networkDeviceId, string controllerName, int address, int? startingCircuitNumber = null);
	}
}
