/*
 * Declares CreatePanel from a caller-chosen id, a name and a bridge id, returning the created
 * AccutronPanel.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface ICreateAccutronPanelService
	{
		AccutronPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId);
	}
}
