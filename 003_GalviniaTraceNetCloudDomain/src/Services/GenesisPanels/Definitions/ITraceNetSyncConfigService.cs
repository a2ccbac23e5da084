/*
 * Declares processing Genesis panel creation for a bridge id from the contents of a MemoryStream.
 */
using System;
using System.IO;

namespace Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions
{
    public interface ITraceNetSyncConfigService
    {
        void ProcessGenesisPanelCreation(Guid bridgeId, MemoryStream memoryStream);
    }
}
