/*
 * Keeps per-user view settings in memory, with one concurrent map per settings kind keyed by user
 * name. Each getter returns the stored instance, or creates a default one on the first request.
 * Changes made to a returned object therefore persist for that user for as long as the provider
 * lives.
 */
using System.Collections.Concurrent;

namespace Galvinia.TraceNetCloud.BlazorUI.Settings
{
    public class UserOptionsProvider : IUserOptionsProvider
    {
        private readonly ConcurrentDictionary<string, IAlarmManagementOptions> _userAlarmManagementOptionsMap = new ConcurrentDictionary<string, IAlarmManagementOptions>();
        private readonly ConcurrentDictionary<string, IPanelCircuitsOptions> _userPanelCircuitOptionsMap = new ConcurrentDictionary<string, IPanelCircuitsOptions>();
        private readonly ConcurrentDictionary<string, INetworkManagementOptions> _userNetworkManagementOptionsMap = new ConcurrentDictionary<string, INetworkManagementOptions>();
        private readonly ConcurrentDictionary<string, INetworkNodeOptions> _userNetworkNodeOptionsMap = new ConcurrentDictionary<string, INetworkNodeOptions>();

        public IAlarmManagementOptions GetAlarmManagementOptionsForUser(string userName)
        {
            // Under a race GetOrAdd may run the factory more than once, but only one instance is
            // stored and returned to every caller; a null userName throws ArgumentNullException.
            return _userAlarmManagementOptionsMap.GetOrAdd(userName, _ => new AlarmManagementOptions());
        }

        public IPanelCircuitsOptions GetPanelCircuitsOptionsForUser(string userName)
        {
            return _userPanelCircuitOptionsMap.GetOrAdd(userName, _ => new PanelCircuitsOptions());
        }

        public INetworkManagementOptions GetNetworkManagementOptionsForUser(string userName)
        {
            return _userNetworkManagementOptionsMap.GetOrAdd(userName, _ => new NetworkManagementOptions());
        }

        public INetworkNodeOptions GetNetworkNodeOptionsForUser(string userName)
        {
            return _userNetworkNodeOptionsMap.GetOrAdd(userName, _ => new NetworkNodeOptions());
        }
    }
}
