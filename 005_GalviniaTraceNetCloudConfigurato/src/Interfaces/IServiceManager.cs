/*
 * Stops, starts or restarts the server services asynchronously. Starting takes an optional list of
 * service names, which defaults to null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galvinia.TraceNetCloud.Configurator.Interfaces;

public interface IServiceManager
{
    Task StopGenesisServerServices();
    Task StartGenesisServerServices(List<string> serviceNames = null);
    Task RestartGenesisServerServices();
}
