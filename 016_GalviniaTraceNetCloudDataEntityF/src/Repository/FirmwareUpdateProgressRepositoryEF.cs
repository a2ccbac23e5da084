/*
 * Exposes FirmwareUpdateProgressEF rows as no-tracking queries through the inherited GetAll and
 * FindBy, adding nothing beyond handing the context provider to the base.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
	public class FirmwareUpdateProgressRepositoryEF : QueryableRepositoryBase<FirmwareUpdateProgressEF>, IFirmwareUpdateProgressRepositoryEF
	{
		public FirmwareUpdateProgressRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
		{
		}
	}
}
