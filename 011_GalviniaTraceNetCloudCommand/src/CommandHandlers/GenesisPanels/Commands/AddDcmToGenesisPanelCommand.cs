/*
 * Immutable record of the target panel id, int address and Dcm id.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;

public record AddDcmToGenesisPanelCommand(Guid GenesisPanelId, int Address, Guid DcmId) : ICommand;
