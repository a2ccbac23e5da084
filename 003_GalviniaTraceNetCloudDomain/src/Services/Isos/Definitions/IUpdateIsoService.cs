/*
 * Declares renaming an Iso identified by a long id.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions
{
    public interface IUpdateIsoService
    {
        public void UpdateIso(long isoId, string isoName);
    }
}
