/*
 * Holds a card replacement's five values, with the record type alone marking this step. From moves
 * any ICardReplacementState into this step and keeps each value as it was.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States
{
    public record RemovalSucceeded
        (
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string RemovedSerialNumber,
            string AddedSerialNumber,
            Guid? MappedCircuitId
         ) : ICardReplacementState
    {
        /// <summary>
        /// Returns a fresh record with the same five values, so equality with a state of another
        /// type still fails.
        /// </summary>
        public static RemovalSucceeded From(ICardReplacementState other) =>
            new
            (
                other.ControllerDeviceId,
                other.ControllerExternalId,
                other.RemovedSerialNumber,
                other.AddedSerialNumber,
                other.MappedCircuitId
            );
    }
}
