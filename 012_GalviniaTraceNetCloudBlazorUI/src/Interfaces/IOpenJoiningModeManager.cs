/*
 * Switches open joining mode on and off, with observers implementing start, countdown-tick and
 * stop callbacks registering and deregistering here.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IOpenJoiningModeManager
{
    void RegisterObserver(IOpenJoiningModeObserver observer);
    void DeregisterObserver(IOpenJoiningModeObserver observer);
    void StartOpenJoiningMode();
    void StopOpenJoiningMode();
}
