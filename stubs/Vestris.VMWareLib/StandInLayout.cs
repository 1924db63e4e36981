// Stand-in for the VMware inventory: where hosts, VMs, their power state, snapshots and guest files are kept.
//   <root>/<host>/<vm file name>/powerstate        "on" or "off" (no file: off)
//   <root>/<host>/<vm file name>/snapshots/<name>/ the VM folder's saved state (everything but snapshots/)
//   <root>/<host>/<vm file name>/snapshot          the name of the snapshot last reverted to
//   <root>/<host>/<vm file name>/guest/<drive>/... the guest's files (C:\keys\a.bat -> guest/C/keys/a.bat)
//   <root>/<host>/<vm file name>/screen.png        what the VM's screen shows
//   <root>/<host>/<vm file name>/processes         the guest's programs left running, "<pid> <image name>" a line (written by
//                                                  stubs/Products' QsSetup.exe, stopped by stubs/TaskKill's taskkill /s <guest's IP>)
using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Vestris.VMWareLib
{
    internal static class StandInLayout
    {
        public const string RootSettingName = "VmStandInRoot";
        public const string RootEnvironmentVariable = "VM_STANDIN_ROOT";
        public const string PowerStateFileName = "powerstate";
        public const string SnapshotsFolderName = "snapshots";
        public const string CurrentSnapshotFileName = "snapshot";
        public const string GuestFolderName = "guest";
        public const string ScreenFileName = "screen.png";

        public static string GetRoot()
        {
            var root = Environment.GetEnvironmentVariable(RootEnvironmentVariable);
            if (string.IsNullOrWhiteSpace(root))
            {
                root = ConfigurationManager.AppSettings[RootSettingName];
            }

            if (string.IsNullOrWhiteSpace(root))
            {
                throw new VMWareException(string.Format(
                    "The VMware stand-in has no root folder: set the environment variable {0} or the appSetting {1}",
                    RootEnvironmentVariable, RootSettingName));
            }

            if (!Directory.Exists(root))
            {
                throw new VMWareException(string.Format("The VMware stand-in root folder {0} does not exist", root));
            }

            return Path.GetFullPath(root);
        }

        // A name the caller gives (host, VM file, snapshot) as a path under parent; null when it would leave parent.
        public static string Under(string parent, string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            var segments = name.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0 || segments.Any(segment => segment == "." || segment == ".." || segment.Contains(':') && Path.VolumeSeparatorChar == ':'))
            {
                return null;
            }

            return Path.Combine(new[] { parent }.Concat(segments).ToArray());
        }

        public static string ToGuestFilePath(string vmFolder, string guestPath)
        {
            var path = guestPath.Trim().Trim('"');
            var drive = "C";
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                drive = char.ToUpperInvariant(path[0]).ToString();
                path = path.Substring(2);
            }

            var segments = path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(segment => segment != "." && segment != "..");
            return Path.Combine(new[] { vmFolder, GuestFolderName, drive }.Concat(segments).ToArray());
        }
    }
}
