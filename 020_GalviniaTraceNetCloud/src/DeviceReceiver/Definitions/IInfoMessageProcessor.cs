using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Definitions
{
    /// <summary>
    /// Routes an "info" message by the kind of device its external id names.
    /// </summary>
    public interface IInfoMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }

    /// <summary>
    /// Handles the info a network device reports about itself, such as the device type of a Duo bridge.
    /// </summary>
    public interface INetworkDeviceInfoMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }

    /// <summary>
    /// Handles a controller's InstalledDevice info for one of its circuit slots.
    /// </summary>
    public interface IInstalledDeviceInfoMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }

    public interface IT2000CardAddedMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }

    public interface IT2000CardRemovedMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }
}
