/*
 * A generic ProcessTag repository plus GetOrCreate, which resolves a tag from its name string.
 */
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface IProcessTagRepository : IDomainRepository<ProcessTag>
{
    ProcessTag GetOrCreate(string processTagName);
}
