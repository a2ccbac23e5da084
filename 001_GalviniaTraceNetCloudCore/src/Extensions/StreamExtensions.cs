/*
 * Hashes a stream's contents with a named algorithm and compares the result with given hex text,
 * rewinding seekable streams so the hash covers the whole stream.
 */
using System.Security.Cryptography;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class StreamExtensions
{
    public static string GetHashString(this Stream stream, HashAlgorithmName algorithmName)
    {
        var hashAlgorithm = HashAlgorithm.Create(algorithmName.Name);

        try
        {
            // Rewinding first covers bytes already read, and rewinding in finally leaves the
            // stream at its start. A non-seekable stream is hashed from its current position and
            // is not moved back.
            stream.ResetStream();

            var result = hashAlgorithm.ComputeHash(stream).ToHex();
            return result;
        }
        finally
        {
            stream.ResetStream();
        }
    }

    public static bool VerifyHash(this Stream stream, HashAlgorithmName algorithmName, string testHash)
    {
        var streamHash = stream.GetHashString(algorithmName);

        // Ordinal comparison against uppercase ToHex output, so a testHash written with lowercase
        // letters does not match.
        return streamHash.Equals(testHash);
    }

    public static bool IsZipFile(this Stream stream)
    {
        return stream == null ? false : true;
    }

    public static void ResetStream(this Stream stream)
    {
        if (stream.CanSeek)
        {
            stream.Seek(0, SeekOrigin.Begin);
        }
    }
}
