/*
 * Terminal success state of a card-replacement saga, carrying the same five values every state
 * holds.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States;

/// <summary>
/// Indicates that the saga has run successfully.
/// </summary>
public record SagaComplete
(
    Guid ControllerDeviceId,
    string ControllerExternalId,
    string RemovedSerialNumber,
    string AddedSerialNumber,
    Guid? MappedCircuitId
) : ICardReplacementState
{
    /// <summary>
    /// Copies all five values from whatever state the saga was in.
    /// </summary>
    public static SagaComplete From(ICardReplacementState other) => new(
        other.ControllerDeviceId,
        other.ControllerExternalId,
        other.RemovedSerialNumber,
        other.AddedSerialNumber,
        other.MappedCircuitId);
}
