/*
 * Exposes a firmware version extraction call that returns null for any stream.
 */
using System.IO;

namespace Galvinia.TraceNetCloud.Domain.Helpers
{
    public static class FirmwareVersionExtractor
    {
        public static string ExtractFirmwareVersion(Stream firmwareStream)
        {
            return null;
        }
    }
}
