/*
 * Extends IDomainEntity with one Rename operation that takes the new name.
 */
using Galvinia.TraceNetCloud.Core.Domain;

namespace Galvinia.TraceNetCloud.Domain.Interfaces;

public interface IRenamable : IDomainEntity
{
    void Rename(string newName);
}
