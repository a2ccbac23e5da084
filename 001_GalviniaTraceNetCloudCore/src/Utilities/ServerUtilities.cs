using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Galvinia.TraceNetCloud.Core.Utilities;

public static class ServerUtilities
{
    /// <summary>
    /// The first IPv4 address of a network interface that is up and not the loopback; false with an
    /// empty string when there is none.
    /// </summary>
    public static bool TryGetLocalIpAddress(out string ipAddress)
    {
        ipAddress = string.Empty;
        try
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up &&
                            n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            if (address == null) return false;

            ipAddress = address.ToString();
            return true;
        }
        catch
        {
            return false;
        }
    }
}
