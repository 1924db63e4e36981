/*
 * Runs a query with optional parameters and returns the rows as T; timeout defaults to 300.
 */
using System.Collections.Generic;

namespace RaltaZa.Helpers
{
    public interface IDatabasePocoHelper
    {
        IEnumerable<T> Query<T>(string connectionString, string queryString, object[] paramsObjects = null, int timeout = 300);
    }
}
