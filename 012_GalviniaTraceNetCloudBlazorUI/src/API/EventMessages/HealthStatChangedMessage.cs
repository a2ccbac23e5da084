/*
 * Body of the health-stat route: receiver, value type and value all arrive as strings and are
 * passed whole to its hub.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages
{
    public class HealthStatChangedMessage : IEventMessage
    {
        public string Receiver { get; set; }
        public string ValueType { get; set; }
        public string Value { get; set; }
    }
}
