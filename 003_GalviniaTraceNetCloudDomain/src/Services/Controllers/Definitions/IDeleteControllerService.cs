/*
 * Declares DeleteController in two forms: one takes a Guid id, the other an already loaded
 * ControllerBase entity.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface IDeleteControllerService
    {
        void DeleteController(Guid controllerId);

        void DeleteController(ControllerBase controller);
    }
}
