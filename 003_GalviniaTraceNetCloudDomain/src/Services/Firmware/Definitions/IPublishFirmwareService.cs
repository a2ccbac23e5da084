/*
 * Declares PublishFirmware in three forms: by firmware id, by version and file name, or by
 * firmware id together with a swordfish id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
    public interface IPublishFirmwareService
    {
	    void PublishFirmware(Guid firmwareId);
	    void PublishFirmware(string version, string fileName);
        void PublishFirmware(Guid firmwareId, Guid swordfishId);
    }
}
