/*
 * Single entry point that takes one reading through its OPC view.
 */
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Repositories
{
    public interface IReadingRepository
    {
        void ProcessEvent(IOpcReading domainEvent);
    }
}
