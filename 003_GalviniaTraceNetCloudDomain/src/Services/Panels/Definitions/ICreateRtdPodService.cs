/*
 * Declares CreatePanel returning an RtdPod from an id, a name and a bridge id.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
	public interface ICreateRtdPodService
	{
		RtdPod CreatePanel(Guid panelId, string panelName, Guid bridgeId);
	}
}
