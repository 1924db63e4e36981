// Stand-in for regedit.exe: "regedit /s <file.reg>" imports the file's keys and their string, dword and default (@) values
// into this machine's registry through Microsoft.Win32; under Mono that is its file-backed registry
// (HKLM and HKCR under MONO_REGISTRY_PATH, else /etc/mono/registry; HKCU under ~/.mono/registry).
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace RegEdit
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || !string.Equals(args[0], "/s", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("Usage: regedit /s <file.reg>");
                return 1;
            }
            if (!File.Exists(args[1]))
            {
                Console.Error.WriteLine("Cannot import {0}: Error opening the file.", args[1]);
                return 1;
            }

            RegistryKey key = null;
            // Only key lines and string, dword or @ value lines take effect. Regedit also imports
            // hex and other typed values, deletions and wrapped lines, which this loop skips.
            foreach (var line in File.ReadAllLines(args[1]))
            {
                var keyLine = Regex.Match(line.Trim(), @"^\[(HKEY_[A-Z_]+)\\(.+)\]$");
                var valueLine = Regex.Match(line.Trim(), "^(@|\"(.*?)\")=(\"(.*)\"|dword:([0-9a-fA-F]{8}))$");
                if (keyLine.Success)
                {
                    if (key != null)
                        key.Dispose();
                    key = Hive(keyLine.Groups[1].Value).CreateSubKey(keyLine.Groups[2].Value);
                }
                else if (valueLine.Success && key != null)
                {
                    var name = valueLine.Groups[2].Success ? Unescape(valueLine.Groups[2].Value) : "";
                    if (valueLine.Groups[5].Success)
                        key.SetValue(name, Convert.ToInt32(valueLine.Groups[5].Value, 16), RegistryValueKind.DWord);
                    else
                        key.SetValue(name, Unescape(valueLine.Groups[4].Value));
                }
            }
            if (key != null)
                key.Dispose();
            return 0;
        }

        private static RegistryKey Hive(string name)
        {
            switch (name)
            {
                case "HKEY_LOCAL_MACHINE": return Registry.LocalMachine;
                case "HKEY_CLASSES_ROOT": return Registry.ClassesRoot;
                case "HKEY_CURRENT_USER": return Registry.CurrentUser;
                // HKEY_USERS and HKEY_CURRENT_CONFIG, which regedit accepts, stop the import here.
                default: throw new NotSupportedException("Registry hive " + name);
            }
        }

        private static string Unescape(string text)
        {
            return Regex.Replace(text, @"\\(.)", "$1");
        }
    }
}
