/*
 * Single entry point that takes one setting change through its OPC view.
 */
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Domain.Repositories
{
    public interface ISettingRepository
    {
        void ProcessEvent(IOpcSetting settingEvent);
    }
}
