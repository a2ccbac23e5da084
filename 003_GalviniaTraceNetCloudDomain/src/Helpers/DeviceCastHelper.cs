/*
 * Declares a helper class whose only member is an empty parameterless constructor.
 */
namespace Galvinia.TraceNetCloud.Domain.Helpers
{
    public class DeviceCastHelper
    {
        public DeviceCastHelper()
        {
        }
    }
}
