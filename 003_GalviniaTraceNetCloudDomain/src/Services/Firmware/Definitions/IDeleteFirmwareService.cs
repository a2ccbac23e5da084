/*
 * Declares deleting a firmware record by its Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
	public interface IDeleteFirmwareService
	{
		void DeleteFirmware(Guid firmwareId);
	}
}
