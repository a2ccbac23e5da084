/*
 * Declares a general CreatePanel that picks the panel kind by DeviceType and takes an options map.
 * Its location id is optional and defaults to null, and it returns a PanelBase.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface ICreatePanelService
	{
		PanelBase CreatePanel(Guid panelId, string panelName, Guid bridgeId, DeviceType panelType, Dictionary<DeviceCreationSettings, object> settings, Guid? locationId = null);
	}
}
