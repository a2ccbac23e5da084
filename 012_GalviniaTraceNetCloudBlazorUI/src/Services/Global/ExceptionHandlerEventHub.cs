using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.Global
{
    /// <summary>
    /// Distributes generic exception messages to registered observers.
    /// </summary>
    public class ExceptionHandlerEventHub : EventHubBase<GenericExceptionMessage>
    {

    }
}
