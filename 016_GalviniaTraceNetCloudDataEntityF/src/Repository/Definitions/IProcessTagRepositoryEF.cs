/*
 * Marks the queryable repository over ProcessTagEF entities; it adds no members of its own.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions
{
    public interface IProcessTagRepositoryEF : IQueryableRepositoryBase<ProcessTagEF>
    {
    }
}
