/*
 * Start/stop pair inherited by the alarm, circuit, panel, readings and settings service
 * interfaces.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IDataService
{
    void StartTimer();
    void StopTimer();
}
