/*
 * Single entry point that takes one alarm through its OPC alarm view.
 */
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Repositories
{
    public interface IAlarmEventRepository
    {
        void ProcessEvent(IOpcAlarmEvent domainEvent);
    }
}
