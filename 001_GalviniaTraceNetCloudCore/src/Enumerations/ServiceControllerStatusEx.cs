/*
 * Wraps the ServiceControllerStatus values as EnumerationBase entries with the same Ids and names,
 * and adds NotInstalled for a service that is not present. Because the constructor is private,
 * these static fields are the only instances the class creates.
 */
using System.ServiceProcess;

namespace Galvinia.TraceNetCloud.Core.Enumerations;

/// <summary>
/// The ServiceControllerStatus values plus NotInstalled, for a service that cannot be found.
/// </summary>
public class ServiceControllerStatusEx : EnumerationBase
{
    /// <summary>
    /// Id 0 is free, since the ServiceControllerStatus members run from Stopped = 1 to Paused = 7.
    /// </summary>
    public static readonly ServiceControllerStatusEx NotInstalled = new(0, nameof(NotInstalled));
    public static readonly ServiceControllerStatusEx Stopped = new((int)ServiceControllerStatus.Stopped, nameof(Stopped));
    public static readonly ServiceControllerStatusEx StartPending = new((int)ServiceControllerStatus.StartPending, nameof(StartPending));
    public static readonly ServiceControllerStatusEx StopPending = new((int)ServiceControllerStatus.StopPending, nameof(StopPending));
    public static readonly ServiceControllerStatusEx Running = new((int)ServiceControllerStatus.Running, nameof(Running));
    public static readonly ServiceControllerStatusEx ContinuePending = new((int)ServiceControllerStatus.ContinuePending, nameof(ContinuePending));
    public static readonly ServiceControllerStatusEx PausePending = new((int)ServiceControllerStatus.PausePending, nameof(PausePending));
    public static readonly ServiceControllerStatusEx Paused = new((int)ServiceControllerStatus.Paused, nameof(Paused));

    private ServiceControllerStatusEx(int id, string name) : base(id, name)
    {
    }

    /// <summary>
    /// Matches on Id against the entries GetAll returns, so Running (4) gives the Running entry. No
    /// named status converts to NotInstalled, and an Id with no entry makes First throw
    /// InvalidOperationException.
    /// </summary>
    public static implicit operator ServiceControllerStatusEx(ServiceControllerStatus status) =>
        GetAll<ServiceControllerStatusEx>().First(s => s.Id == (int)status);
}
