/*
 * Lets callers query NotesEF rows through the inherited GetAll and FindBy, both built on the
 * provider's current context without change tracking.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository
{
	public class NoteRepositoryEF : QueryableRepositoryBase<NotesEF>, INoteRepositoryEF
	{
		public NoteRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
		{
		}
	}
}
