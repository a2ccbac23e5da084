/*
 * Returns the allowed options for one circuit setting of a device type. The setting name is
 * parsed, checked against the settings that device type supports, and then its metadata drives the
 * option lookup.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings;

using System;
using System.Collections.Generic;
using System.Linq;
using Core.Cqrs;
using Dalrevik.Enumerations.Settings;
using Dalrevik.Extensions;
using Galvinia.Logging.Interface;
using Dalrevik.Helper;
using Dalrevik.Model;
using Queries;

public class GetSettingOptionsByControllerTypeAndSettingTypeQueryHandler : IQueryHandler<GetSettingOptionsByControllerTypeAndSettingTypeQuery, List<SettingOption>>
{
    private readonly ILogHelper _logHelper;

    public GetSettingOptionsByControllerTypeAndSettingTypeQueryHandler(ILogHelper logHelper)
    {
        _logHelper = logHelper;
    }

    public List<SettingOption> Handle(GetSettingOptionsByControllerTypeAndSettingTypeQuery query)
    {
        // Enum.Parse throws ArgumentException for a string that is neither a member name nor a
        // number; a numeric string parses even when it matches no defined member.
        var settingType = Enum.Parse<EmbryxCircuitSetting>(query.SettingType);
        
        // The settingType must be a supported setting for the given device type
        var foundSetting = SettingsHelper
            .GetSupportedValuesForDevice<EmbryxCircuitSetting>(query.DeviceType)
            .SingleOrDefault(setting => setting == settingType);

        // A setting missing from the supported list makes SingleOrDefault yield the enum's zero
        // value. The empty list is returned only when the result is not a defined member.
        if (!Enum.IsDefined(typeof(EmbryxCircuitSetting), foundSetting)) return [];

        var settingMetadata = foundSetting.EmbryxSettingMetadata();
        return SettingsHelper
            .GetDeviceSettingOptions(query.DeviceType, settingMetadata)
            .ToList();
    }
}
