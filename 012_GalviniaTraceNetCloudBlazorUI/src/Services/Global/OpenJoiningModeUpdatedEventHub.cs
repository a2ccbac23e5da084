/*
 * Gives open joining mode update messages their own hub type, which OpenJoiningModeManager
 * subscribes to.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    public class OpenJoiningModeUpdatedEventHub : EventHubBase<OpenJoiningModeUpdatedMessage> { }
}
