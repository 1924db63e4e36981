/*
 * Compare takes a schema and table name, plus optional columns and where strings that both default
 * to null, and returns one DatabaseChangeDescription.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DatabaseCompare
{
    [Intercept("LoggingInterceptor")]
    public interface ITableExceptComparer
    {
        DatabaseChangeDescription Compare(string sqlServer, string oldDatabase, string newDatabase, string schemaName,
            string tableName, string[] columns = null, string where = null);
    }
}
