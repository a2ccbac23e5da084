/*
 * Declares deleting a panel identified by its Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface IDeletePanelService
	{
		void DeletePanel(Guid panelId);
	}
}
