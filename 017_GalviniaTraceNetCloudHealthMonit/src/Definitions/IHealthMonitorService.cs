/*
 * Defines the one asynchronous call that runs a health check.
 */
namespace Galvinia.TraceNetCloud.HealthMonitor.Definitions;

public interface IHealthMonitorService
{
    Task RunHealthCheck();
}
