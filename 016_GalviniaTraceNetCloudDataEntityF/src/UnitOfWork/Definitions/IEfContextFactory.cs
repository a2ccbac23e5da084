/*
 * Hands out an EFContext instance to callers that need database access.
 */
namespace Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions
{
    public interface IEfContextFactory
    {
        public EFContext GetContext();
    }
}
