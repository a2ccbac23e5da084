/*
 * Handles an AddMessageCommand by logging the message ID and then passing all nine values of the
 * command to the injected add-message service. The logger is read from the shared handler
 * dependencies, which are also passed to the base class.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Messages.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.Services.Messages.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Messages;

public class AddMessageCommandHandler : TransactedCommandHandlerBase<AddMessageCommand>
{
	/* FIELDS
	 *****************************************************/

	private readonly ILogHelper _logHelper;
	private readonly IAddMessageService _addMessageService;

	/* CONSTRUCTORS
	 *****************************************************/

	public AddMessageCommandHandler(
		IAddMessageService addMessageService,
		ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
	{
		_logHelper = baseDependencies.LogHelper;
		_addMessageService = addMessageService;
	}

	/* METHODS
	 *****************************************************/

	protected override void HandleInternal(AddMessageCommand command)
	{
		_logHelper.Log($"[AddMessageCommand] MessageId: {command.MessageId}");

		// The nine values are passed by position, so this order must match the service's parameter
		// list: message ID, receipt details, external ID, send details, subject, and the payload
		// last.
		_addMessageService.AddMessage(
			command.MessageId,
			command.ReceivedBy,
			command.ReceivedAt,
			command.ExternalId,
			command.SentBy,
			command.SentAt,
			command.SentTo,
			command.Subject,
			command.Data);
	}
}
