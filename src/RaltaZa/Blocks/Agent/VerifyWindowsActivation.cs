/*
 * Verifies that Windows is activated by calling SLIsGenuineLocal in Slwga.dll through P/Invoke
 * with a fixed identifier. A non-zero return code, or any state other than genuine, is logged and
 * raised as a failure.
 */
using System;
using System.Runtime.InteropServices;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class VerifyWindowsActivation : IVerifyWindowsActivation
    {
        private readonly IRaltaZaLogger m_Logger;

        /// <summary>
        /// Windows Activation Enumeration
        /// </summary>
        private enum SL_GENUINE_STATE
        {
            SL_GEN_STATE_IS_GENUINE = 0,
            SL_GEN_STATE_INVALID_LICENSE = 1,
            SL_GEN_STATE_TAMPERED = 2,
            SL_GEN_STATE_LAST = 3,
        }

        public VerifyWindowsActivation(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Verify()
        {
            var slid = new Guid("55c92734-d682-4d71-983e-d6ec3f16059f");
            // The identifier is passed by reference, so a copy is handed to the native call.
            var customSlid = slid;
            try
            {
                // The state starts at the last enum value, so a call that leaves it unwritten is
                // not read as genuine.
                var genuineState = SL_GENUINE_STATE.SL_GEN_STATE_LAST;
                var result = SLIsGenuineLocal(ref customSlid, ref genuineState, IntPtr.Zero);
                
                if (result != 0)
                {
                    m_Logger.ErrorFormat("Unable to determine if windows is activated: {0}", result);
                    throw new RaltaZaFailedException("Windows Activation Error. Check the log file.");
                }

                var isActivated = genuineState == SL_GENUINE_STATE.SL_GEN_STATE_IS_GENUINE;
                if (!isActivated)
                {
                    m_Logger.ErrorFormat("Windows is not activated");
                    throw new RaltaZaFailedException("Windows is not activated");
                }
            }
            catch (Exception exception)
            {
                // Every exception ends up here, including the failures thrown above. Each one is
                // logged with its details and replaced by the same generic activation error, so
                // callers always see that message.
                m_Logger.Error("Unable to determine if windows is activated", exception);
                throw new RaltaZaFailedException("Windows Activation Error. Check the log file.");
            }
        }

        [DllImport("Slwga.dll", CharSet = CharSet.Auto)]
        private static extern uint SLIsGenuineLocal(ref Guid slid, [In, Out] ref SL_GENUINE_STATE genuineState,
            IntPtr val3);
    }
}
