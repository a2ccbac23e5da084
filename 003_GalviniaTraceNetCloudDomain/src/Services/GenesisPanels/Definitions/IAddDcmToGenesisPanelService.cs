/*
 * Declares adding a DCM to a Genesis panel by their ids and an address. The starting circuit index
 * is optional and defaults to null.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions
{
    public interface IAddDcmToGenesisPanelService
    {
        void AddDcm(Guid dcmId, Guid genesisPanelId, int address, int? startingCircuitIndex = null);
    }
}
