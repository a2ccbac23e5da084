/*
 * Read-only state of a controller card swap; MappedCircuitId is nullable, so no circuit may be
 * set.
 */
using System;

namespace Galvinia.TraceNetCloud.Command.Sagas.T2000CardReplacement.States;

public interface ICardReplacementState
{
    Guid ControllerDeviceId { get; }
    string ControllerExternalId { get; }
    string RemovedSerialNumber { get; }
    string AddedSerialNumber { get; }
    Guid? MappedCircuitId { get; }
}
