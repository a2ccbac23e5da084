/*
 * Defines two of the card-replacement saga's state records. Each carries the same five values.
 * Each has a From factory that copies them out of any other state, so one replacement keeps its
 * controller, serial numbers and circuit as it moves between steps.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States
{
    public record NewCardReplacement(
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string? RemovedSerialNumber,
            string? AddedSerialNumber,
            Guid? MappedCircuitId) : ICardReplacementState
    {
        /// <summary>
        /// Only the record's type changes; every field is copied unchanged, so From on a
        /// NewCardReplacement gives an equal copy.
        /// </summary>
        public static NewCardReplacement From(ICardReplacementState other) =>
            new NewCardReplacement(other.ControllerDeviceId, other.ControllerExternalId, other.RemovedSerialNumber, other.AddedSerialNumber, other.MappedCircuitId);
    }

    public record WaitingForRemoval(
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string? RemovedSerialNumber,
            string? AddedSerialNumber,
            Guid? MappedCircuitId) : ICardReplacementState
    {
        public static WaitingForRemoval From(ICardReplacementState other) =>
            new WaitingForRemoval(other.ControllerDeviceId, other.ControllerExternalId, other.RemovedSerialNumber, other.AddedSerialNumber, other.MappedCircuitId);
    }
}
