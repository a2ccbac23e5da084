/*
 * Command asking a circuit to ping with a repeat count and a color.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public record PingControllerCommand(Guid CircuitId, sbyte Count, uint Color) : ICommand;
