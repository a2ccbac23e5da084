namespace Galvinia.TraceNetCloud.Command.Interfaces
{
    /// <summary>
    /// Queues removeChild messages and sends them one device at a time as registrations complete.
    /// </summary>
    public interface IRemoveChildMessageHandler : IEmbryxMessageHandler, IDeviceRegistrationListener
    {
    }
}
