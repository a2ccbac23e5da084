/*
 * Declares renaming an entity by id, with the entity kind passed as a string.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Definitions
{
	public interface INameChangeService
    {
        void ChangeName(Guid id, string newName, string entityType);
    }
}
