/*
 * Holds one user's network management filter text, starting empty.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Settings
{
    internal class NetworkManagementOptions : INetworkManagementOptions
    {
        public string Filter { get; set; } = string.Empty;
    }
}
