/*
 * Holds the same five replacement values as every other state record, with the type alone marking
 * this step. From lifts any ICardReplacementState into this step with its values unchanged.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States
{
    public record AdditionSucceeded
        (
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string RemovedSerialNumber,
            string AddedSerialNumber,
            Guid? MappedCircuitId
        ) : ICardReplacementState
    {
        /// <summary>
        /// Builds a new record, leaving the source state unchanged, with the field order matching
        /// the positional constructor.
        /// </summary>
        public static AdditionSucceeded From(ICardReplacementState other) =>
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
