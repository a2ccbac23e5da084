/*
 * Terminal failure state of a card-replacement saga, carrying the same five values every state
 * holds.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States;

/// <summary>
/// Indicates that the saga has failed.
/// </summary>
public record SagaFailed
(
    Guid ControllerDeviceId,
    string ControllerExternalId,
    string RemovedSerialNumber,
    string AddedSerialNumber,
    Guid? MappedCircuitId
) : ICardReplacementState
{
    /// <summary>
    /// Copies all five values from the state in which the failure happened.
    /// </summary>
    public static SagaFailed From(ICardReplacementState other) => new(
        other.ControllerDeviceId,
        other.ControllerExternalId,
        other.RemovedSerialNumber,
        other.AddedSerialNumber,
        other.MappedCircuitId);
}
