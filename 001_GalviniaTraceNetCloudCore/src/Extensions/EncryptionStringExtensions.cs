/*
 * String extensions that pass the value, with fixed key and salt strings, to EncryptionUtilities
 * in either direction and return its text output.
 */
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class EncryptionStringExtensions
{
    public static string? Encrypt(this string unprotectedValue)
    {
        // The exception output is discarded, so callers see only the value written to the
        // encrypted out parameter.
        EncryptionUtilities.TryEncrypt(
            "ENCRYPTION_KEY_PLACEHOLDER",
            "ENCRYPTION_SALT_PLACEHOLDER",
            unprotectedValue,
            out var encryptedValue,
            out var exception);

        return encryptedValue;
    }

    public static string? Decrypt(this string encryptedValue)
    {
        EncryptionUtilities.TryDecrypt(
            "ENCRYPTION_KEY_PLACEHOLDER",
            "ENCRYPTION_SALT_PLACEHOLDER",
            encryptedValue,
            out var unprotectedValue,
            out var exception);

        return unprotectedValue;
    }
}
