/*
 * Resolves each per-user option set by name; the four getters are independent and take only the
 * name.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Settings;

public interface IUserOptionsProvider
{
    IAlarmManagementOptions GetAlarmManagementOptionsForUser(string userName);
    IPanelCircuitsOptions GetPanelCircuitsOptionsForUser(string userName);
    INetworkManagementOptions GetNetworkManagementOptionsForUser(string userName);
    INetworkNodeOptions GetNetworkNodeOptionsForUser(string getUserName);
}
