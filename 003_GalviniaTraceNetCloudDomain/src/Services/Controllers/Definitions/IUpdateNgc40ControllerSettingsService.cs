/*
 * Declares UpdateSettings that receives an already loaded NGC40Panel object together with a Guid
 * named htcId. The settings come as a map from (EmbryxControllerSetting, ControllerIndex byte) to
 * UnitValue, and the panel is passed as an object rather than looked up by id.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using System;
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface IUpdateNgc40ControllerSettingsService
	{
        void UpdateSettings(NGC40Panel ngc40Panel, Guid htcId,
            IReadOnlyDictionary<(EmbryxControllerSetting Setting, byte ControllerIndex), UnitValue> settings);
    }
}
