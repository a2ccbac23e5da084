/*
 * A store that only accepts new Message entities through Insert.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Messages;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IMessageRepository
{
    void Insert(Message newMessage);
}
