/*
 * Runs query text with an optional parameter object, either discarding results or returning them
 * as a List of T.
 */
using System.Collections.Generic;

namespace Galvinia.TraceNetCloud.Core.Database
{
    public interface IQueryRunner
    {
        void ExecuteQuery(string queryText, object param = null, string connectionString = null);
        List<T> Query<T>(string queryText, object param = null, string connectionString = null);


    }

}
