/*
 * Declares CreatePanel from a caller-chosen id, a name and a bridge id, returning the created
 * GenesisDuoPanel.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface ICreateGenesisDuoPanelService
	{
		GenesisDuoPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId);
	}
}
