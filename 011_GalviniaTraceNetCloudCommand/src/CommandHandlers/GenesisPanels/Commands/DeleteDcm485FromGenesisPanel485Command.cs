/*
 * Record with only the Dcm485 id; records with equal ids compare equal.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;

public record DeleteDcm485FromGenesisPanel485Command(Guid Dcm485Id) : ICommand;
