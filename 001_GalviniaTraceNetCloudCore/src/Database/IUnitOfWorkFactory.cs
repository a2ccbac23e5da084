/*
 * Factory contract whose Create call returns an IUnitOfWork for callers to commit and dispose.
 */
namespace Galvinia.TraceNetCloud.Core.Database
{
    public interface IUnitOfWorkFactory
    {
        IUnitOfWork Create();
    }
}
