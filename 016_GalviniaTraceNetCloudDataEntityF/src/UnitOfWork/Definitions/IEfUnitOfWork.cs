/*
 * Extends the core unit of work so that it exposes its current EFContext.
 */
using ServiceStack;
using Galvinia.TraceNetCloud.Core.Database;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions
{
    public interface IEfUnitOfWork : IUnitOfWork
    {
        EFContext CurrentContext { get; }
    }
}
