/*
 * Builds no-tracking LINQ queries over the DbSet for T, fetching the provider's current context on
 * every call rather than holding one, so a query uses whatever context is current when it is
 * built.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

public class QueryableRepositoryBase<T> : IQueryableRepositoryBase<T> where T : class
{
	private readonly IEfContextProvider _contextProvider;

	protected QueryableRepositoryBase(IEfContextProvider contextProvider)
	{
		_contextProvider = contextProvider;
	}

	public virtual IQueryable<T> FindBy(Expression<Func<T, bool>> predicate)
	{
		// The predicate is added on top of GetAll; nothing reaches the database until the caller
		// enumerates the returned query.
		return GetAll().Where(predicate).AsNoTracking();
	}

	public virtual IQueryable<T> GetAll()
	{
		return _contextProvider.CurrentContext.Set<T>().AsNoTracking();
	}
}
