/*
 * Declares CreatePanel from a caller-chosen id, a name and a bridge id, returning the created
 * GenesisPanel.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface ICreateGenesisPanelService
	{
		GenesisPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId);
	}
}
