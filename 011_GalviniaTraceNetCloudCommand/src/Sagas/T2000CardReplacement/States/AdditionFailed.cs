/*
 * Holds the five values of a card replacement, with the record type alone marking this step. From
 * builds it from any other ICardReplacementState, so the saga changes step without losing data.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States
{
    public record AdditionFailed
        (
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string RemovedSerialNumber,
            string AddedSerialNumber,
            Guid? MappedCircuitId
        ) : ICardReplacementState
    {
        /// <summary>
        /// Copies each interface member one to one, so a null MappedCircuitId carries over as null
        /// and nothing is dropped.
        /// </summary>
        public static AdditionFailed From(ICardReplacementState other) =>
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
