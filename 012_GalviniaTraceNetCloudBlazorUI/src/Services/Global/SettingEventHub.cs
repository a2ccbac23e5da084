/*
 * Event hub specialised to setting change messages, with no members of its own.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global;

public class SettingEventHub : EventHubBase<SettingChangeMessage>
{
}
