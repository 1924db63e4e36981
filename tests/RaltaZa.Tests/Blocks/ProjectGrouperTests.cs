/*
 * Writes four C# projects whose ProjectReference items form the graph App → Lib, App → Tools and
 * Lib → Core, plus a solution listing them. It then checks that OrderAndGroupIndependentProjects
 * returns three groups. The projects without references come first, then Lib, then App, so each
 * group needs only projects of earlier groups.
 */
using System.IO;
using System.Linq;
using RaltaZa.Blocks.ParallelBuild;
using Xunit;

namespace RaltaZa.Tests.Blocks
{
    public class ProjectGrouperTests
    {
        [Fact]
        public void OrderAndGroupIndependentProjects_BuildsReferencedProjectsFirst()
        {
            using (var folder = new TempFolder())
            {
                var core = WriteProject(folder, "Core");
                var tools = WriteProject(folder, "Tools");
                var lib = WriteProject(folder, "Lib", "Core");
                var app = WriteProject(folder, "App", "Lib", "Tools");
                // The solution lists App first, against the dependency order, and writes project
                // paths with backslashes and CRLF line ends as .sln files do.
                var solution = folder.Write("Demo.sln",
                    "Microsoft Visual Studio Solution File, Format Version 12.00\r\n" +
                    string.Concat(new[] { "App", "Lib", "Core", "Tools" }.Select(name =>
                        "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"" + name + "\", \"" + name + "\\" + name + ".csproj\", \"{00000000-0000-0000-0000-000000000000}\"\r\nEndProject\r\n")));

                // The project list is also given dependents first, so the grouping can only come
                // from the references.
                var groups = new ProjectGrouper(solution, new[] { app, lib, core, tools }).OrderAndGroupIndependentProjects();

                // Core and Tools reference nothing and share the first group; their order inside
                // it is not asserted, hence the sort.
                Assert.Equal(new[] { "Core.csproj", "Tools.csproj" }, groups[0].Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(new[] { "Lib.csproj" }, groups[1].Select(Path.GetFileName));
                Assert.Equal(new[] { "App.csproj" }, groups[2].Select(Path.GetFileName));
            }
        }

        /// <summary>
        /// Writes Name/Name.csproj with AssemblyName equal to the name; each reference r becomes
        /// Include="..\r\r.csproj", relative to the project's own folder, so Lib gets
        /// ..\Core\Core.csproj.
        /// </summary>
        private static string WriteProject(TempFolder folder, string name, params string[] references)
        {
            return folder.Write(Path.Combine(name, name + ".csproj"),
                "<Project ToolsVersion=\"12.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">" +
                "<PropertyGroup><AssemblyName>" + name + "</AssemblyName></PropertyGroup><ItemGroup>" +
                string.Concat(references.Select(r => "<ProjectReference Include=\"..\\" + r + "\\" + r + ".csproj\" />")) +
                "</ItemGroup></Project>");
        }
    }
}
