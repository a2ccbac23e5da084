/*
 * Declares a parameterless StopFirmwareUpdate that names no device or firmware.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
	public interface IStopFirmwareUpdateService
    {
        void StopFirmwareUpdate();
    }
}
