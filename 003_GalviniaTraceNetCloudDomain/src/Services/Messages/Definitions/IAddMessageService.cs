/*
 * Declares storing a message with its receiver, sender, both timestamps passed as in, an external
 * id, a recipient, a subject and untyped data.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Messages.Definitions
{
	public interface IAddMessageService
	{
		void AddMessage(Guid messageId,
			string receivedBy, in DateTimeOffset receivedAt,
			string externalId,
			string sentBy, in DateTimeOffset sentAt, string sentTo, string subject, object data);
	}
}
