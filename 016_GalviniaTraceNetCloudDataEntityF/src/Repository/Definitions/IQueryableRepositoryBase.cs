/*
 * Gives generic read access for reference types; returning IQueryable and taking expression
 * predicates lets callers compose queries before they run.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions
{
    public interface IQueryableRepositoryBase<T> where T : class
    {
        IQueryable<T> GetAll();
        IQueryable<T> FindBy(Expression<Func<T, bool>> predicate);
    }
}
