/*
 * Declares CreatePanel returning a SteamPanel, with a nullable location id that has no default.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface ICreateSteamPanelService
	{
		SteamPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId, Guid? locationId);
	}
}
