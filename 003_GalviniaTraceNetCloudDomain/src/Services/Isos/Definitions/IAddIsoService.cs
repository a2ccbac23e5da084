/*
 * Declares creating an Iso for a device from a name, a file path and an image Stream.
 */
using System;
using System.IO;

namespace Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions
{
    public interface IAddIsoService
    {
        public void CreateNewIso(Guid deviceId, string isoName, string isoFilePath, Stream IsoImageStream);
    }
}
