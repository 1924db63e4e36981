/*
 * Compare returns an array of DatabaseChangeDescription for an old and a new database on one SQL
 * server.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DatabaseCompare
{
    [Intercept("LoggingInterceptor")]
    public interface IDatabaseComparer
    {
        DatabaseChangeDescription[] Compare(string sqlServer, string oldDatabase, string newDatabase);
    }
}
