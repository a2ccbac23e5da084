/*
 * Controls and inspects Windows services through ServiceController, WMI Win32_Service objects,
 * Process counters and DriveInfo. Every Task-returning method does its work synchronously before
 * returning. Start, stop and restart report errors as faulted tasks instead of throwing. Service
 * statistics come from InternalGetServiceStats, which builds records for non-running services,
 * then for running ones with process memory and CPU figures, then for requested names still
 * missing, and returns an empty list if any step throws.
 */
using System.ServiceProcess;
using Galvinia.TraceNetCloud.Core.Enumerations;
using Galvinia.TraceNetCloud.Core.ValueObjects;

namespace Galvinia.TraceNetCloud.Core.Utilities;

public static class WindowsServiceUtilities
{
    /// <summary>
    /// Start is called only from Stopped, but the wait for Running always happens. A StartPending
    /// service is simply waited for, and a Paused one waits until the timeout and then ends as a
    /// faulted task.
    /// </summary>
    public static Task StartService(string serviceName, int timeoutMilliseconds)
    {
        try
        {
            ServiceController service = new ServiceController(serviceName);
            TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

            if (service.Status == ServiceControllerStatus.Stopped)
            {
                service.Start();
            }
            // WaitForStatus throws when the timeout passes, and the catch turns that into a
            // faulted task.
            service.WaitForStatus(ServiceControllerStatus.Running, timeout);
        }
        catch (Exception ex)
        {
            return Task.FromException(ex);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Mirrors StartService: Stop is called only from Running, then the method waits for Stopped.
    /// </summary>
    public static Task StopService(string serviceName, double timeoutMilliseconds)
    {
        try
        {
            ServiceController service = new ServiceController(serviceName);
            TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

            if (service.Status == ServiceControllerStatus.Running)
            {
                service.Stop();
            }
            service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
        }
        catch (Exception ex)
        {
            return Task.FromException(ex);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Both calls finish synchronously, so their Exception is ready at once. A failed stop skips
    /// the start, and each step waits up to the full timeout, so the total can reach twice
    /// timeoutMilliseconds.
    /// </summary>
    public static Task RestartService(string serviceName, int timeoutMilliseconds)
    {
        try
        {
            AggregateException? result = StopService(serviceName, timeoutMilliseconds).Exception;
            // Wrapping the AggregateException means an awaiting caller receives that
            // AggregateException, with the original error inside it.
            if (result != null)
                return Task.FromException(result);

            result = StartService(serviceName, timeoutMilliseconds).Exception;
            if (result != null)
                return Task.FromException(result);
        }
        catch (Exception ex)
        {
            return Task.FromException(ex);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Any exception while reading Status, such as for a name with no installed service, leaves the
    /// NotInstalled default.
    /// </summary>
    public static Task<ServiceControllerStatusEx> GetServiceStatus(string serviceName)
    {
        ServiceControllerStatusEx result = ServiceControllerStatusEx.NotInstalled;
        try
        {
            result = new ServiceController(serviceName).Status;
        }
        catch { }

        return Task.FromResult(result);
    }

    public static Task<ValueServiceStats> GetServiceStats(string serviceName)
    {
        HashSet<string> serviceNames = new () { serviceName };
        // One name is requested, so the first record is this service's, unless the internal call
        // failed and returned an empty list; then a record with "--" in every other field is used.
        return Task.FromResult(InternalGetServiceStats(serviceNames).FirstOrDefault() ??
                               CreateServiceStatsRecord(serviceName));
    }

    /// <summary>
    /// Records come back as non-running services first, then running ones, then requested names
    /// that were not found.
    /// </summary>
    public static Task<List<ValueServiceStats>> GetServiceStats(HashSet<string> services)
    {
        return Task.FromResult(InternalGetServiceStats(services));
    }

    public static List<ValueDiskDriveStat> GetDiskDriveStats()
    {
        return GetInternalDiskDriveStats();
    }

    public static ValueDiskDriveStat? GetDiskDriveStat(string driveName)
    {
        // DriveInfo.Name has the form "C:\\", and Equals is ordinal, so "C:" or "c:\\" find
        // nothing and give null.
        return GetInternalDiskDriveStats().FirstOrDefault(d => d.DriveName.Equals(driveName));
    }

    #region Private Methods

    private static List<ValueDiskDriveStat> GetInternalDiskDriveStats()
    {
        // Only ready drives are read, because TotalSize and AvailableFreeSpace throw for a drive
        // that is not ready, such as an empty removable drive. Both sizes are in bytes.
        return DriveInfo.GetDrives().Where(d => d.IsReady)
            .Select(drive => new ValueDiskDriveStat(drive.Name, drive.TotalSize, drive.AvailableFreeSpace))
            .ToList();
    }

    private static List<ValueServiceStats> InternalGetServiceStats(HashSet<string> serviceNames)
    {
        List<ValueServiceStats> result = new ();
        // These four dictionaries are keyed by display name and filled together, so the same key
        // finds the PID, service name, state and status of one running service.
        Dictionary<string, int> processes = new ();
        Dictionary<string, string> processName = new ();
        Dictionary<string, string> processesState = new ();
        Dictionary<string, string> processesStatus = new ();

        try
        {
            List<ServiceController> services = ServiceController.GetServices()
                .Where(s => serviceNames.Contains(s.ServiceName)).ToList();

            foreach (ServiceController service in services)
            {
                if (service.Status == ServiceControllerStatus.Running)
                {
                    // WMI supplies the process id, state and status for a running service, which
                    // ServiceController does not expose.
                    var mgmtObject = new System.Management.ManagementObject("Win32_Service.Name='" + service.ServiceName + "'");
                    mgmtObject.Get();

                    string serviceDisplayName = mgmtObject["DisplayName"].ToString() ?? "";
                    string thisPName = mgmtObject["Name"].ToString() ?? "";
                    int thisPID = Convert.ToInt32(mgmtObject["ProcessId"]);
                    string thisPState = mgmtObject["State"].ToString() ?? "";
                    string thisPStatus = mgmtObject["Status"].ToString() ?? "";
                    // Keeps the service only if its WMI name was requested, its display name is
                    // non-empty and its PID is not -1.
                    if (serviceNames.Contains(thisPName) && !serviceDisplayName.Equals("") && thisPID != -1)
                    {
                        // Two running services sharing a display name make Add throw, and the
                        // outer catch then returns an empty list.
                        processName.Add(serviceDisplayName, thisPName);
                        processes.Add(serviceDisplayName, thisPID);
                        processesState.Add(serviceDisplayName, thisPState);
                        processesStatus.Add(serviceDisplayName, thisPStatus);
                    }
                }
                else
                {
                    // For a service that is not running, state stays "--" and status is the
                    // controller's enum name, such as "Stopped".
                    var stat = CreateServiceStatsRecord(service.ServiceName, service.DisplayName, "--", service.Status.ToString());
                    result.Add(stat);
                }
            }

            foreach (var proc in processes)
            {
                // Throws if the process has exited since the WMI query, which empties the whole
                // result through the outer catch.
                var process = System.Diagnostics.Process.GetProcessById(proc.Value);

                string privilegedProcessorTime = "--";
                string totalProcessorTime = "--";
                try
                {
                    // Only the processor times are guarded, and they stay "--" if reading them
                    // fails. They are minutes with one decimal in the current culture, so 90
                    // seconds gives "1.5".
                    privilegedProcessorTime = process.PrivilegedProcessorTime.TotalMinutes.ToString("F1");
                    totalProcessorTime = process.TotalProcessorTime.TotalMinutes.ToString("F1");
                }
                catch (Exception) { }

                // The dictionary key is the display name and processName holds the service name.
                // Memory figures are byte counts converted to text.
                var stat = CreateServiceStatsRecord(processName[proc.Key], proc.Key,
                    processesState[proc.Key], processesStatus[proc.Key],
                    process.WorkingSet64.ToString(), process.PeakWorkingSet64.ToString(),
                    process.PagedSystemMemorySize64.ToString(), process.PeakVirtualMemorySize64.ToString(),
                    process.PagedMemorySize64.ToString(), process.PeakPagedMemorySize64.ToString(),
                    privilegedProcessorTime, totalProcessorTime);
                result.Add(stat);
            }

            // Adds an all-"--" record for each requested name still without one, such as a name
            // that is not installed or a running service dropped by the filter above.
            foreach (string serviceName in serviceNames)
            {
                if (result.Any(r => r.ServiceName.Equals(serviceName))) continue;

                var stat = CreateServiceStatsRecord(serviceName);
                result.Add(stat);
            }

            return result;
        }
        catch
        {
            // Any failure discards the records gathered so far.
            return new List<ValueServiceStats>();
        }
    }

    /// <summary>
    /// Every field defaults to "--", so callers pass only the values they know.
    /// </summary>
    private static ValueServiceStats CreateServiceStatsRecord(string serviceName = "--", string displayName = "--",
        string serviceState = "--", string serviceStatus = "--", string physicalMemoryUsage = "--",
        string peakPhysicalMemoryUsage = "--", string pagedSystemMemorySize = "--",
        string peakPagedSystemMemorySize = "--", string pagedMemorySize = "--", string peakPagedMemorySize = "--",
        string privilegedProcessorTime = "--", string totalProcessorTime = "--")
    {
        return new ValueServiceStats(serviceName, displayName, serviceState, serviceStatus, physicalMemoryUsage,
            peakPhysicalMemoryUsage, pagedSystemMemorySize, peakPagedSystemMemorySize, pagedMemorySize,
            peakPagedMemorySize, privilegedProcessorTime, totalProcessorTime);
    }

    #endregion

    #region Genesis Methods

    public static bool ServiceIsInUse(string serviceName)
    {
        // Matches either the service name or the display name and uses the first match. A missing
        // service counts as not in use, and any start mode other than Disabled, such as Manual,
        // counts as in use.
        ServiceController? sc = ServiceController.GetServices().FirstOrDefault(s => serviceName.Equals(s.ServiceName) || serviceName.Equals(s.DisplayName));
        return sc == null
            ? false :
            sc.StartType != ServiceStartMode.Disabled;
    }

    /// <summary>
    /// Keeps services whose display name starts with the fixed prefix and does not contain the
    /// excluded word. Unless allServices is set, disabled ones are also dropped. The filter runs
    /// lazily on enumeration and queries the service list again for each candidate.
    /// </summary>
    public static IEnumerable<ServiceController> GetGenesisServerServices(bool allServices = false)
    {
        return ServiceController.GetServices()
                .Where(y => y.DisplayName.StartsWith("Galvinia")
                    && !y.DisplayName.Contains("CompuTrace")
                    && (allServices || ServiceIsInUse(y.ServiceName)));
    }

    public static ServiceController? GetMessageBrokerService()
    {
        // Returns the first service whose display name exactly equals the fixed broker name, or
        // null if none does.
        return ServiceController.GetServices().FirstOrDefault(y => y.DisplayName == "RabbitMQ");
    }

    #endregion
}
