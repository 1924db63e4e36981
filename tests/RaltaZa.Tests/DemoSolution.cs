/*
 * Lays out Lib and App folders under the solution's folder, each with a project file built from
 * one format template and one source file. It then assembles the .sln text in memory: one Project
 * entry per project, then a Global block with the two solution configurations and the per-project
 * mapping lines gathered in the same loop. The GUID constants tie the project files, App's
 * reference and the solution entries together.
 */
using System.IO;

namespace RaltaZa.Tests
{
    /// <summary>
    /// Writes a solution of two classic C# projects (App references Lib) that xbuild builds; Lib's assembly name and extra targets can be given.
    /// </summary>
    public static class DemoSolution
    {
        /// <summary>
        /// A string.Format template: {0} is the ProjectGuid (the tripled braces yield one literal
        /// brace on each side), {1} the OutputType and {2} the AssemblyName. {3} adds extra
        /// ItemGroup items, {4} adds XML after the Import, and {5} is the base name of the single
        /// .cs file.
        /// </summary>
        private const string Project = @"<Project ToolsVersion=""4.0"" DefaultTargets=""Build"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup><ProjectGuid>{{{0}}}</ProjectGuid><OutputType>{1}</OutputType><AssemblyName>{2}</AssemblyName><TargetFrameworkVersion>v4.5</TargetFrameworkVersion><OutputPath>bin</OutputPath></PropertyGroup>
  <ItemGroup><Reference Include=""System"" /><Compile Include=""{5}.cs"" />{3}</ItemGroup>
  <Import Project=""$(MSBuildToolsPath)\Microsoft.CSharp.targets"" />{4}
</Project>";
        /// <summary>
        /// The same value is written into Lib's ProjectGuid, App's ProjectReference Project element
        /// and the solution's entry and configuration lines, so change it only in this one place.
        /// </summary>
        private const string LibGuid = "11111111-1111-1111-1111-111111111111";
        private const string AppGuid = "22222222-2222-2222-2222-222222222222";

        /// <summary>Writes the solution at <paramref name="solutionPath"/> (relative to the folder) and returns its full path.</summary>
        public static string Write(TempFolder folder, string solutionPath, string libCode = null, string libName = "Lib", string libTargets = "")
        {
            // For a bare name such as "Demo.sln" this is empty, and Path.Combine then puts Lib and
            // App straight under the temporary folder.
            var solutionFolder = Path.GetDirectoryName(solutionPath);
            // libName changes only the AssemblyName; the folder and file names stay Lib, so App's
            // relative reference still points at the right file.
            folder.Write(Path.Combine(solutionFolder, "Lib", "Lib.csproj"), string.Format(Project, LibGuid, "Library", libName, "", libTargets, "Lib"));
            // App.cs calls Lib.Greeter.Hello, so a custom libCode must still define it for App to
            // compile.
            folder.Write(Path.Combine(solutionFolder, "Lib", "Lib.cs"), libCode ?? "namespace Lib { public static class Greeter { public static string Hello() { return \"hello\"; } } }");
            // App gets its ProjectReference as {3} and an empty {4}, so libTargets only ever reach
            // Lib; the Include is relative to App's own folder.
            folder.Write(Path.Combine(solutionFolder, "App", "App.csproj"), string.Format(Project, AppGuid, "Exe", "App",
                @"<ProjectReference Include=""..\Lib\Lib.csproj""><Project>{" + LibGuid + "}</Project><Name>Lib</Name></ProjectReference>", "", "App"));
            folder.Write(Path.Combine(solutionFolder, "App", "App.cs"), "static class Program { static void Main() { System.Console.WriteLine(Lib.Greeter.Hello()); } }");
            var solution = "Microsoft Visual Studio Solution File, Format Version 12.00\n";
            var configurations = "";
            // Lib is written before App; each entry packs the name and the GUID as "Name|Guid",
            // which is split below.
            foreach (var project in new[] { "Lib|" + LibGuid, "App|" + AppGuid })
            {
                var parts = project.Split('|');
                // For Lib this yields Project("{FAE04EC0-...}") = "Lib", "Lib\Lib.csproj",
                // "{11111111-...}" followed by EndProject; the doubled braces are literal braces.
                solution += string.Format("Project(\"{{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}}\") = \"{0}\", \"{0}\\{0}.csproj\", \"{{{1}}}\"\nEndProject\n", parts[0], parts[1]);
                // Each project gets an ActiveCfg and a Build.0 line for both Debug and Release, so
                // configurations ends up with eight lines.
                foreach (var flavor in new[] { "Debug", "Release" })
                    configurations += string.Format("\t\t{{{0}}}.{1}|Any CPU.ActiveCfg = {1}|Any CPU\n\t\t{{{0}}}.{1}|Any CPU.Build.0 = {1}|Any CPU\n", parts[1], flavor);
            }
            // The per-project lines gathered above follow the two solution-level configurations
            // they map to.
            solution += "Global\n\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\n\t\tDebug|Any CPU = Debug|Any CPU\n\t\tRelease|Any CPU = Release|Any CPU\n\tEndGlobalSection\n" +
                        "\tGlobalSection(ProjectConfigurationPlatforms) = postSolution\n" + configurations + "\tEndGlobalSection\nEndGlobal\n";
            return folder.Write(solutionPath, solution);
        }
    }
}
