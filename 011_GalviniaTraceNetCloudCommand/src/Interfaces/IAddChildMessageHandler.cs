namespace Galvinia.TraceNetCloud.Command.Interfaces
{
    /// <summary>
    /// Queues addChild messages and sends them one device at a time as registrations complete.
    /// </summary>
    public interface IAddChildMessageHandler : IEmbryxMessageHandler, IDeviceRegistrationListener
    {
    }
}
