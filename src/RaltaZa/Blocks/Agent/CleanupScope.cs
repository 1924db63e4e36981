using System;

namespace RaltaZa.Blocks.Agent
{
    /// <summary>
    /// Drops, when disposed, the test databases made inside the scope (those not in the names it started with),
    /// unless it was told to keep them.
    /// </summary>
    public class CleanupScope : ICleanupScope
    {
        private readonly string[] m_ExistingDatabaseNames;
        private readonly Action<string[]> m_DropDatabases;
        private bool m_ShouldCleanup;

        /// <summary>
        /// existingDatabaseNames is passed to dropDatabases as the names to keep.
        /// </summary>
        public CleanupScope(string[] existingDatabaseNames, Action<string[]> dropDatabases, bool dropDatabasesOnSuccess)
        {
            m_ExistingDatabaseNames = existingDatabaseNames;
            m_DropDatabases = dropDatabases;
            m_ShouldCleanup = dropDatabasesOnSuccess;
        }

        public void PreventCleanup()
        {
            // This cannot be undone, because nothing re-enables cleanup.
            m_ShouldCleanup = false;
        }

        public void Dispose()
        {
            // Each Dispose call while cleanup is enabled runs the drop again.
            if (m_ShouldCleanup)
                m_DropDatabases(m_ExistingDatabaseNames);
        }
    }
}
