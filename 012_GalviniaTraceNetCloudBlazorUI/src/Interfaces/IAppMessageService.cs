/*
 * Single settable callback slot that receives each AppMessage.
 */
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IAppMessageService
{
    Action<AppMessage> OnAppMessageReceived { get; set; }
}
