/*
 * Turns a byte array into uppercase hexadecimal text, two characters per byte, so { 0x0A, 0xFF }
 * gives "0AFF".
 */
using System.Text;

namespace Galvinia.TraceNetCloud.Core.Extensions;

public static class ByteArrayExtensions
{
    public static string ToHex(this byte[] bytes)
    {
        var sb = new StringBuilder(bytes.Length * 2);

        foreach (byte b in bytes)
        {
            sb.Append(b.ToString("X2"));
        }

        return sb.ToString();
    }
}
