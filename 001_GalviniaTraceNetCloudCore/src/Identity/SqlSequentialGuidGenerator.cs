/*
 * Reverses the first four bytes of a sequential GUID and swaps the next two byte pairs, keeping
 * the last eight unchanged.
 */
namespace Galvinia.TraceNetCloud.Core.Identity;

public static class SqlSequentialGuidGenerator
{
    public static Guid GetNext()
    {
        byte[] guidArray = SequentialGuidGenerator.GetNext().ToByteArray();

        // Example: a Data1 of 0x11223344 is stored as 44 33 22 11, and rereading the reversed
        // bytes gives Data1 0x44332211.
        return new Guid(new[]
        {
            guidArray[3], guidArray[2], guidArray[1], guidArray[0],
            guidArray[5], guidArray[4], guidArray[7], guidArray[6],
            guidArray[8], guidArray[9], guidArray[10], guidArray[11],
            guidArray[12], guidArray[13], guidArray[14], guidArray[15]
        });
    }
}
