/*
 * Compare takes history and changes folders and a sendEmail flag; calls are intercepted by
 * LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DatabaseCompare
{
    [Intercept("LoggingInterceptor")]
    public interface IDatabaseHistoryComparerBlock
    {
        void Compare(string historyFolder, string changesFolder, bool sendEmail);
    }
}
