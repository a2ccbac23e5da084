/*
 * Declares moving a controller, given by id, under a new parent id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface IRelocateControllerService
	{
		void RelocateController(Guid controllerId, Guid parentId);
	}
}
