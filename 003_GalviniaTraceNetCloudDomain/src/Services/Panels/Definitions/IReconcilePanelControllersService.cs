/*
 * Declares ReconcileControllers, which takes a panel id and a CircuitBase object.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;

namespace Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions
{
    public interface IReconcilePanelControllersService
    {
        void ReconcileControllers(Guid panelId, CircuitBase circuit);
    }
}
