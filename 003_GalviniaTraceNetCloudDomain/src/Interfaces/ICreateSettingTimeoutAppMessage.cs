/*
 * Lets a type build a setting-timeout app message, returned as object.
 */
namespace Galvinia.TraceNetCloud.Domain.Interfaces;

public interface ICreateSettingTimeoutAppMessage
{
    object ToSettingTimeoutAppMessage();
}
