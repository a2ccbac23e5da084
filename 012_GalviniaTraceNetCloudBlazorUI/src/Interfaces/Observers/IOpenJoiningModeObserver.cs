/*
 * Callbacks for joining mode start, each countdown tick with seconds remaining, and stop.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

public interface IOpenJoiningModeObserver
{
    void OpenJoiningModeStarted();
    void CountDownTick(int secondsRemaining);
    void OpenJoiningModeStopped();
}
