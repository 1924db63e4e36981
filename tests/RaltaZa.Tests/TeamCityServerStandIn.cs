/*
 * Writes a users.json with two accounts into a temp state folder. It then starts
 * TeamCityServer.exe under mono with the TeamCityServerHost port and that folder, and waits for a
 * "listening" line. Tests seed files with Write and inspect collections with Read. Dispose kills
 * and awaits the process, then deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using RaltaZa.Helpers;
using Xunit;

namespace RaltaZa.Tests
{
    /// <summary>
    /// Starts stubs/TeamCityServer on the port of the TeamCityServerHost setting, keeping its collections in a temp folder;
    /// its users are the settings' TeamCity user and u/p.
    /// </summary>
    public sealed class TeamCityServerStandIn : IDisposable
    {
        private readonly TempFolder m_State = new TempFolder();
        private readonly Process m_Process;

        public TeamCityServerStandIn()
        {
            var settings = RaltaZaAppSettings.Instance;
            m_State.Write("users.json", $"[{{username:'{settings.TeamCityUser.Value}',password:'{settings.TeamCityPassword.Value}'}},{{username:'u',password:'p'}}]");
            var server = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TeamCityServer.exe");
            m_Process = Process.Start(new ProcessStartInfo("mono", $"\"{server}\" {new Uri(settings.TeamCityServerHost.Value).Port} \"{m_State.Path}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks on the first output line. If the process ends first, ReadLine returns null
            // and the assertion fails.
            Assert.Contains("listening", m_Process.StandardOutput.ReadLine());
        }

        public string Path
        {
            get { return m_State.Path; }
        }

        public string Write(string relativePath, string text)
        {
            return m_State.Write(relativePath, text);
        }

        public JArray Read(string collection)
        {
            var path = System.IO.Path.Combine(m_State.Path, collection + ".json");
            // A collection never written reads as an empty array instead of throwing.
            return File.Exists(path) ? JArray.Parse(File.ReadAllText(path)) : new JArray();
        }

        public void Dispose()
        {
            m_Process.Kill();
            m_Process.WaitForExit();
            m_Process.Dispose();
            m_State.Dispose();
        }
    }
}
