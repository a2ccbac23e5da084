/*
 * Declares deleting an Iso by its long id and reporting the outcome as a bool.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions
{
	public interface IIsoDeleteService
	{
		bool DeleteIso(long isoId);
	}
}
