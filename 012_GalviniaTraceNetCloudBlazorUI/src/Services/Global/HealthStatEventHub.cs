/*
 * Gives health-stat change messages their own hub type, with nothing added to the base.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class HealthStatEventHub : EventHubBase<HealthStatChangedMessage> { }
}
