/*
 * Body of the generic-exception route. Data starts as an empty dictionary and stays one when the
 * JSON body omits it.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.API.EventMessages
{
    public class GenericExceptionMessage : IEventMessage
    {
        public string ExceptionType { get; set; }
        public string Message { get; set; }
        public string Source { get; set; }
        public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }
}
