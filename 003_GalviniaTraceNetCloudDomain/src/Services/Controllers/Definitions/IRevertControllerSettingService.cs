/*
 * Declares RevertSetting for one EmbryxControllerSetting of a device. The value is passed as an
 * untyped object and its unit as a string.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IRevertControllerSettingService
    {
        void RevertSetting(Guid deviceId, EmbryxControllerSetting settingType, object value, string unit);
    }
}
