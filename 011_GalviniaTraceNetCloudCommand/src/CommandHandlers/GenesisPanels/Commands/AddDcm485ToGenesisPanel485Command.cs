/*
 * Immutable record of the panel id, int address and Dcm485 id to add.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;

public record AddDcm485ToGenesisPanel485Command(Guid GenesisPanel485Id, int Address, Guid Dcm485Id) : ICommand;
