/*
 * Holds shared health-monitor string constants, builds the server's service-name list through
 * WindowsServiceUtilities, and defines a plain record of one service's status change.
 */
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.HealthMonitor.Constants;

public class HealthMonitorConstants
{
    public static string HealthMonitorGateway = "GenesisServer";
    public static string HealthMonitorSubjectType = "healthStat";
    public static string HealthMonitorDiskSubject = "diskSpace";
    
    public static List<string> GetWindowServicesNameList() => 
        WindowsServiceUtilities.GetGenesisServerServices(false).Select(s=>s.ServiceName).ToList();
}

public class ServiceHistoryStats
{
    public string? Name { get; set; }
    public string? TimeOfChange { get; set; }
    public string? CurrentStatus { get; set; }
    public string? PreviousStatus { get; set; }
}
