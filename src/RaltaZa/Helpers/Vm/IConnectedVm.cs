/*
 * A live VM connection to shut down, revert to a snapshot, log into, run guest programs on and
 * capture the screen of; dispose it to release the connection.
 */
using System;
using System.Drawing;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IConnectedVm : IDisposable
    {
        void Shutdown();
        void RevertToSnapshot(string vmSnapshotName);
        void LoginInGuest(string vmUser, string vmPassword);
        /// <summary>
        /// The two overloads differ only by an explicit timeout.
        /// </summary>
        void RunProgramInGuest(string guestProgramName, TimeSpan timeout,string commandLineArgs=null);
        void RunProgramInGuest(string guestProgramName, string commandLineArgs = null);
        Bitmap CaptureScreenImage();
    }
}
