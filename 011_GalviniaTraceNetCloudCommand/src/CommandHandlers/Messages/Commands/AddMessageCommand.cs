/*
 * Get-only record of one message: its Guid, who received it and when, an external ID, the sender,
 * send time, recipient, subject and a payload. The constructor stores every argument as given.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Messages.Commands;

public class AddMessageCommand : ICommand
{
	/* PROPERTIES
	 *****************************************************/

	public Guid MessageId { get; }
	public string ReceivedBy { get; }
	public DateTimeOffset ReceivedAt { get; }
	public string ExternalId { get; }
	public string SentBy { get; }
	public DateTimeOffset SentAt { get; }
	public string SentTo { get; }
	public string Subject { get; }
	/// <summary>
	/// Typed as object, so any payload shape passes through the command and handler unchanged;
	/// nothing here inspects it.
	/// </summary>
	public object Data { get; }

	/* CONSTRUCTORS
	 *****************************************************/

	public AddMessageCommand(
		Guid messageId,
		string receivedBy,
		DateTimeOffset receivedAt,
		string externalId,
		string sentBy,
		DateTimeOffset sentAt,
		string sentTo,
		string subject,
		object data)
	{
		MessageId = messageId;
		ReceivedBy = receivedBy;
		ReceivedAt = receivedAt;
		ExternalId = externalId;
		SentBy = sentBy;
		SentAt = sentAt;
		SentTo = sentTo;
		Subject = subject;
		Data = data;
	}
}
