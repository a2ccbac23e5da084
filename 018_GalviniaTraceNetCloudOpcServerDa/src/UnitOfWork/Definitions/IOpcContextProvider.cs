/*
 * Gives read-only access to the current OpcContext, resolved from the shared scoped provider.
 */
namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.UnitOfWork.Definitions
{
	public interface IOpcContextProvider
	{
		OpcContext CurrentContext { get; }
	}
}
