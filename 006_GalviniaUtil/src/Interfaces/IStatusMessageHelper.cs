/*
 * Two parameterless calls that send the service online and heartbeat status messages.
 */
namespace Galvinia.Util.Interfaces
{
    public interface IStatusMessageHelper
    {
        void SendServiceOnlineMessage();
        void SendServiceHeartbeatMessage();
    }
}
