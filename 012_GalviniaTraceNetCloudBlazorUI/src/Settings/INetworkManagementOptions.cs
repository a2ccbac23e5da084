/*
 * Per-user network management view state, holding only a text filter.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Settings;

public interface INetworkManagementOptions
{
    string Filter { get; set; }
}
