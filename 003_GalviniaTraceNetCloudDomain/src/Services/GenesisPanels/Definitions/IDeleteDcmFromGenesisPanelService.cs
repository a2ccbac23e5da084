/*
 * Declares removing a DCM, identified only by its own id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions
{
    public interface IDeleteDcmFromGenesisPanelService
    {
        void DeleteDcm(Guid dcmId);
    }
}
