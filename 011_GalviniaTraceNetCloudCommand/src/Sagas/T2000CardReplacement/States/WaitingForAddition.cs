/*
 * Holds the controller identifiers, both serial numbers and an optional circuit id under this
 * step's type. From turns any other ICardReplacementState into this one by copying those five
 * values.
 */
namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States
{
    public record WaitingForAddition
        (
            Guid ControllerDeviceId,
            string ControllerExternalId,
            string RemovedSerialNumber,
            string AddedSerialNumber,
            Guid? MappedCircuitId
        ) : ICardReplacementState
    {
        /// <summary>
        /// Carries MappedCircuitId through unchanged, including null, alongside the four required
        /// values.
        /// </summary>
        public static WaitingForAddition From(ICardReplacementState other) =>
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
