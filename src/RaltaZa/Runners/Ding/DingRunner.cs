namespace RaltaZa.Runners.Ding
{
    using System;
    using System.IO;
    using System.Media;

    using Autofac.Extras.DynamicProxy2;

    using ValraLor.Infrastructure.Common.Helpers;

    using RaltaZa.Logging;

    /// <summary>
    /// Ding runner.
    /// </summary>
    [Intercept("LoggingInterceptor")]
    public class DingRunner : IRunner
    {

        /// <summary>
        /// args object
        /// </summary>
        private readonly IDingArgs m_Args;

        /// <summary>
        /// Logger object
        /// </summary>
        private readonly IRaltaZaLogger m_Logger;

        /// <summary>
        /// Default Ctor
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        public DingRunner(IDingArgs args, IRaltaZaLogger logger)
        {
            this.m_Args = args;
            this.m_Logger = logger;

        }

        /// <summary>
        /// Turns the ding on or off, or plays it when it is on.
        /// </summary>
        public void Execute()
        {
            // On and Off only store the flag and return without playing. On wins if both are set.
            const string envDingVariableKey = "QsDing";
            if (this.m_Args.On)
            {
                UserEnvironment.Set(envDingVariableKey, true.ToString());
                return;
            }
            if (this.m_Args.Off)
            {
                UserEnvironment.Set(envDingVariableKey, false.ToString());
                return;
            }

            // An unset or unparseable value counts as off. TryParse accepts only "True"/"False",
            // ignoring case and surrounding spaces.
            bool shouldDing = bool.TryParse(
                UserEnvironment.Get(envDingVariableKey), out shouldDing)
                                 ? shouldDing
                                 : false;

            if (!shouldDing)
            {
                return;
            }

            try
            {
                // The wave file is resolved from the application directory at
                // Runners\Ding\Ding.wav.
                var player = new SoundPlayer(Path.Combine(PathHelper.GetApplicationDirectory(), "Runners", "Ding", "Ding.wav"));

                // PlaySync blocks until the sound finishes.
                player.PlaySync();
            }
            catch (Exception e)
            {
                // Any failure, such as a missing file or no audio device, is logged so that a
                // failed ding does not fail the command.
                this.m_Logger.Error("Error dinging!", e);
            }
        }

        /// <summary>
        /// Get the runner
        /// </summary>
        public string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }
    }
}
