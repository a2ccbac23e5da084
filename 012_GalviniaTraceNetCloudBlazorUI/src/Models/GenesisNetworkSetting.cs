/*
 * Carries one panel's network addresses together with its circuits, each of which has a name, a
 * number and a sensor count.
 */
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class GenesisNetworkSetting
    {
        public string PanelName { get; set; }
        public string IPAddress { get; set; }
        public string DH3IPAddress1 { get; set; }
        public string DH3IPAddress2 { get; set; }
        public string GatewayIP { get; set; }
        public string SubnetMask { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so circuits can be added straight away.
        /// </summary>
        public List<Circuit> Circuits { get; set; } = new List<Circuit>();

        public class Circuit
        {
            public string Name { get; set; }
            public int Number { get; set; }
            public int SensorCount { get; set; }
        }
    }
}
