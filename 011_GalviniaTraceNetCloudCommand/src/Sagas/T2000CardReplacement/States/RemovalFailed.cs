/*
 * Holds the five replacement values under this step's type. From takes the current
 * ICardReplacementState and carries its controller identifiers, both serial numbers and optional
 * circuit id into this step.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States
{
    public record RemovalFailed
        (
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string RemovedSerialNumber,
            string AddedSerialNumber,
            Guid? MappedCircuitId
        ) : ICardReplacementState
    {
        /// <summary>
        /// Copies the fields in constructor order, so reordering the positional parameters must be
        /// mirrored here.
        /// </summary>
        public static RemovalFailed From(ICardReplacementState other) =>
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
