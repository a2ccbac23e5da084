using System.Security.Cryptography;
using System.Text;

namespace Galvinia.TraceNetCloud.Core.Utilities;

/// <summary>
/// AES-256 (CBC, PKCS7) with a key derived from the key and salt strings by PBKDF2-SHA256. The random
/// IV is stored in front of the cipher text, and the whole is Base64 encoded. Failures are reported
/// through the out parameters, never thrown.
/// </summary>
public static class EncryptionUtilities
{
    private const int Iterations = 10000;
    private const int KeySize = 32;
    private const int IvSize = 16;

    public static bool TryEncrypt(string key, string salt, string input, out string? result, out Exception? exception)
    {
        result = null;
        exception = null;
        try
        {
            using var aes = CreateAes(key, salt);
            aes.GenerateIV();
            using var encryptor = aes.CreateEncryptor();
            var plainBytes = Encoding.UTF8.GetBytes(input);
            var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);

            var output = new byte[IvSize + cipherBytes.Length];
            Buffer.BlockCopy(aes.IV, 0, output, 0, IvSize);
            Buffer.BlockCopy(cipherBytes, 0, output, IvSize, cipherBytes.Length);
            result = Convert.ToBase64String(output);
            return true;
        }
        catch (Exception ex)
        {
            exception = ex;
            return false;
        }
    }

    public static bool TryDecrypt(string key, string salt, string input, out string? result, out Exception? exception)
    {
        result = null;
        exception = null;
        try
        {
            var data = Convert.FromBase64String(input);
            if (data.Length <= IvSize)
            {
                throw new CryptographicException("The encrypted value is too short.");
            }

            using var aes = CreateAes(key, salt);
            var iv = new byte[IvSize];
            Buffer.BlockCopy(data, 0, iv, 0, IvSize);
            aes.IV = iv;
            using var decryptor = aes.CreateDecryptor();
            var plainBytes = decryptor.TransformFinalBlock(data, IvSize, data.Length - IvSize);
            result = Encoding.UTF8.GetString(plainBytes);
            return true;
        }
        catch (Exception ex)
        {
            exception = ex;
            return false;
        }
    }

    private static Aes CreateAes(string key, string salt)
    {
        var saltBytes = Encoding.UTF8.GetBytes(salt);
#if NET6_0_OR_GREATER
        var keyBytes = Rfc2898DeriveBytes.Pbkdf2(key, saltBytes, Iterations, HashAlgorithmName.SHA256, KeySize);
#else
        using var deriveBytes = new Rfc2898DeriveBytes(key, saltBytes, Iterations, HashAlgorithmName.SHA256);
        var keyBytes = deriveBytes.GetBytes(KeySize);
#endif
        var aes = Aes.Create();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = keyBytes;
        return aes;
    }
}
