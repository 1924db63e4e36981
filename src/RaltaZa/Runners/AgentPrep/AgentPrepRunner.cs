/*
 * Prepares a build agent machine by running injected steps in a fixed order. The steps are IIS
 * registration, SQL service preparation, verification, registry changes, installing the agent spy,
 * TeamCity setup, an optional default screen resolution, and pitcher initialisation for "dev". A
 * 30-second restart is scheduled last. The only inputs that change the flow are the two skip flags
 * from the parsed arguments. Nothing catches exceptions here, so a failing step stops the
 * sequence, and the later steps and the restart do not happen.
 */
using System;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.Agent.ScreenResolution;
using RaltaZa.Blocks.Pitcher;

namespace RaltaZa.Runners.AgentPrep
{
    public class AgentPrepRunner : IRunner
    {
        private readonly IAgentPrepArgs m_Args;
        private readonly IRegisterIisNetBlock m_RegisterIisNetBlock;
        private readonly IPrepareSqlServicesBlock m_PrepareSqlServicesBlock;
        private readonly IVerifyBlock m_VerifyBlock;
        private readonly IPitcherInitBlock m_PitcherInitBlock;
        private readonly IAgentRegistryChangesBlock m_AgentRegistryChangesBlock;
        private readonly IInstallAgentSpyBlock m_InstallAgentSpyBlock;
        private readonly IDefaultScreenResolutionSetterBlock m_DefaultScreenResolutionSetterBlock;
        private readonly ITeamCitySetupBlock m_TeamCitySetupBlock;
        private readonly IShutdownComputerBlock m_ShutdownComputerBlock;

        public AgentPrepRunner(IAgentPrepArgs args,
                               IRegisterIisNetBlock registerIisNetBlock,
                               IPrepareSqlServicesBlock prepareSqlServicesBlock,
                               IAgentRegistryChangesBlock agentRegistryChangesBlock,
                               IInstallAgentSpyBlock installAgentSpyBlock,
                               ITeamCitySetupBlock teamCitySetupBlock,
                               IShutdownComputerBlock shutdownComputerBlock,
                               IDefaultScreenResolutionSetterBlock defaultScreenResolutionSetterBlock,
                               IVerifyBlock verifyBlock,
                               IPitcherInitBlock pitcherInitBlock)
        {
            m_Args = args;
            m_RegisterIisNetBlock = registerIisNetBlock;
            m_PrepareSqlServicesBlock = prepareSqlServicesBlock;
            m_AgentRegistryChangesBlock = agentRegistryChangesBlock;
            m_InstallAgentSpyBlock = installAgentSpyBlock;
            m_TeamCitySetupBlock = teamCitySetupBlock;
            m_ShutdownComputerBlock = shutdownComputerBlock;
            m_DefaultScreenResolutionSetterBlock = defaultScreenResolutionSetterBlock;
            m_VerifyBlock = verifyBlock;
            m_PitcherInitBlock = pitcherInitBlock;
        }

        /// <summary>
        /// Uses the runtime class name, which here is "AgentPrepRunner".
        /// </summary>
        public string Name
        {
            get { return GetType().Name; }
        }

        public void Execute()
        {            
            m_RegisterIisNetBlock.Register();
            m_PrepareSqlServicesBlock.Prepare();
            // SkipAntiVirus is passed to the verify step, which decides what it skips.
            m_VerifyBlock.Verify(m_Args.SkipAntiVirus);
            m_AgentRegistryChangesBlock.Change();
            m_InstallAgentSpyBlock.Install();

            m_TeamCitySetupBlock.Prepare();

            if (!m_Args.SkipScreenResolution)
                m_DefaultScreenResolutionSetterBlock.SetDefaultResolution(throwsException: true);

            m_PitcherInitBlock.Init("dev");

            // The restart must stay the final call, because every earlier step has to finish
            // before the machine reboots.
            m_ShutdownComputerBlock.Restart(TimeSpan.FromSeconds(30));
        }
    }
}
