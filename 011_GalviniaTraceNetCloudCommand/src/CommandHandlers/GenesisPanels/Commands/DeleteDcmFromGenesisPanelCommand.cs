/*
 * Record holding only the Dcm id to remove from its panel.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;

public record DeleteDcmFromGenesisPanelCommand(Guid DcmId) : ICommand;
