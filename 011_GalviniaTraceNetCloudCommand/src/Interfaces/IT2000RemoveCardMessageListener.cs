namespace Galvinia.TraceNetCloud.Command.Interfaces;

/// <summary>
/// Reacts to a card removed from a T2000 controller.
/// </summary>
public interface IT2000RemoveCardMessageListener
{
    /// <summary>
    /// Initiates Card Replacement Saga
    /// </summary>
    /// <param name="messageExternalId"></param>
    /// <param name="readingValue"></param>
    void Handle(string messageExternalId, string readingValue);
}
