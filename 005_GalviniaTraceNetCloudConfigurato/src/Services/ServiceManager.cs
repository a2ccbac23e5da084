/*
 * Stops, starts or restarts the Genesis server Windows services, whose names are read once in the
 * constructor. One action runs per service, all concurrently, and every failure is reported
 * together.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Configurator.Services;

public class ServiceManager : IServiceManager
{
    private const int ServiceTimeout = 60_000;

    private readonly List<string> _serviceNames;

    public ServiceManager()
    {
        // Names are captured at construction, and the class is registered as a singleton, so
        // services added later are not seen.
        _serviceNames = WindowsServiceUtilities.GetGenesisServerServices(false).Select(s => s.ServiceName).ToList();
    }

    public async Task StopGenesisServerServices() => 
        await ManageServices(serviceName => WindowsServiceUtilities.StopService(serviceName, ServiceTimeout));

    public async Task StartGenesisServerServices(List<string> serviceNames = null) =>
        await ManageServices(async serviceName => await WindowsServiceUtilities.StartService(serviceName, ServiceTimeout), serviceNames);

    public async Task RestartGenesisServerServices() =>
        await ManageServices(async serviceName => await WindowsServiceUtilities.RestartService(serviceName, ServiceTimeout));

    private async Task ManageServices(Func<string, Task> serviceAction, List<string> serviceNames = null)
    {
        // Use BlockingCollection instead of inner task exceptions to maintain order of errors
        var exceptions = new BlockingCollection<Exception>();

        serviceNames ??= _serviceNames;

        // Union adds the caller's names to the captured list rather than narrowing it: [A] with
        // captured [B, C] gives A, B, C, with duplicates dropped; names failing ServiceIsInUse are
        // skipped.
        var servicesToStop = serviceNames.Union(_serviceNames).Where(WindowsServiceUtilities.ServiceIsInUse)
            .Select(async serviceName =>
            {
                try
                {
                    await serviceAction(serviceName);
                }
                catch (Exception e)
                {
                    exceptions.Add(e);
                }
            }).ToList();

        // ToList already started every action; awaiting in list order only waits, and each task
        // traps its own error so one failure doesn't stop the others.
        foreach (var task in servicesToStop)
        {
            await task;
        }

        // Thrown only after every task has finished, carrying each collected exception.
        if (exceptions.Count > 0)
        {
            throw new AggregateException("Failed to manage one or more services", exceptions);
        }
    }
}
