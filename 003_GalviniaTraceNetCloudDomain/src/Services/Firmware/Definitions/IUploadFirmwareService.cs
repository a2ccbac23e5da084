/*
 * Declares uploading firmware from a file name and a Stream, returning a Guid.
 */
using System;
using System.IO;

namespace Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions
{
    public interface IUploadFirmwareService
    {
        Guid UploadFirmware(string filename, Stream dataStream);
    }
}
