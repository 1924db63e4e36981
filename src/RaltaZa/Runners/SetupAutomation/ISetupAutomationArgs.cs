namespace RaltaZa.Runners.SetupAutomation
{
    public interface ISetupAutomationArgs : IBuildInfo
    {
        /// <summary>
        /// The only runner-specific value; the rest comes from IBuildInfo.
        /// </summary>
        string TfsRoot { get; }
    }
}
