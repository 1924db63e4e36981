/*
 * Has exactly the Compare signature of ITableComparer and returns one DatabaseChangeDescription
 * per table.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DatabaseCompare
{
    [Intercept("LoggingInterceptor")]
    public interface ITableDiffComparer
    {
        DatabaseChangeDescription Compare(string sqlServer, string oldDatabase, string newDatabase, string tableName);
    }
}
