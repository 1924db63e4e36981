namespace ValraLor.Infrastructure.Common.Jobs
{
    /// <summary>
    /// A process started by <see cref="ProcessLifeCycleManager"/>.
    /// </summary>
    public interface IProcess
    {
        uint Id { get; }

        /// <summary>
        /// Ends the process: gives it a moment to exit by itself, then kills it (with its child processes).
        /// </summary>
        void Close();
    }
}
