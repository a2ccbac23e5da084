/*
 * Wraps MessageEF in the base query repository, inheriting GetAll and FindBy unchanged, and is
 * marked to be left out of code coverage.
 */
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using System.Diagnostics.CodeAnalysis;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

[ExcludeFromCodeCoverage]
public class MessageRepositoryEF : QueryableRepositoryBase<MessageEF>, IMessageRepositoryEF
{
	public MessageRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
	}
}
