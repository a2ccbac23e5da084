/*
 * Contract for obtaining an OpcContext; it is bound to OpcContextFactory per DI scope.
 */
namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions
{
	public interface IOpcContextFactory
	{
		OpcContext GetContext();
	}
}
