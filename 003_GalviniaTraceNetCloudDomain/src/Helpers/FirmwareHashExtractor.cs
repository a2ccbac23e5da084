/*
 * Hashes a firmware stream with MD5 or SHA-1; each method passes the stream and the algorithm to a
 * shared extension that reads the stream and returns the string.
 */
using System.IO;
using System.Security.Cryptography;

using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Helpers
{
    public static class FirmwareHashExtractor
    {
        public static string GetMd5Hash(Stream firmware)
        {
            return StreamExtensions.GetHashString(firmware, HashAlgorithmName.MD5);
        }

        public static string GetSha1Hash(Stream firmware)
        {
            return StreamExtensions.GetHashString(firmware, HashAlgorithmName.SHA1);
        }
    }
}
