/*
 * Gets GUIDs from the Windows RPC runtime's UuidCreateSequential, so it runs only where rpcrt4.dll
 * can be loaded.
 */
using System.Runtime.InteropServices;

namespace Galvinia.TraceNetCloud.Core.Identity;

public static class SequentialGuidGenerator
{
    [DllImport("rpcrt4.dll", SetLastError = true)]
    static extern int UuidCreateSequential(out Guid guid);

    public static Guid GetNext()
    {
        UuidCreateSequential(out Guid guid);

        return guid;
    }
}
