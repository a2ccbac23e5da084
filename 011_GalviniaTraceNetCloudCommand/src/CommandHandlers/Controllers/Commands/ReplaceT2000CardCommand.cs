/*
 * Immutable record pairing a controller with removed and added serial numbers and an optional
 * mapped circuit.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public record ReplaceT2000CardCommand(
    Guid ControllerDeviceId,
    string RemovedSerialNumber,
    string AddedSerialNumber,
    Guid? MappedCircuitId) : ICommand;
