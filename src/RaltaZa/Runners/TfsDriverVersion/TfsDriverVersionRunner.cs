/*
 * Reads a list of changed files from a path under the solution root. It keeps only .dll files
 * whose relative path contains ".Compilation" and turns each into a full path. For every such file
 * it extracts the assembly version and hands it to the Team Foundation updater, paired with the
 * file name without extension.
 */
using System;
using System.Linq;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Runners.CanvasToScript;
using RaltaZa.Runners.CanvasToScript.Domain;
using System.IO.Abstractions;

namespace RaltaZa.Runners.TfsDriverVersion
{
	public class TfsDriverVersionRunner : IRunner
	{
		private readonly IAssemblyVersionExtractor m_AssemblyVersionExtractor;

		private readonly IChangedFilesParser m_ChangedFilesParser;
		private readonly IFileSystem m_FileSystem;
		private readonly ITeamFoundationVersionUpdater m_TeamFoundationVersionUpdater;
		private readonly ITfsDriverVersionArgs m_TfsDriverVersionArgs;


		public TfsDriverVersionRunner(ITeamFoundationVersionUpdater teamFoundationVersionUpdater,
			ITfsDriverVersionArgs tfsDriverVersionArgs, IFileSystem fileSystem, IChangedFilesParser changedFilesParser,
			IAssemblyVersionExtractor assemblyVersionExtractor)
		{
			m_TeamFoundationVersionUpdater = teamFoundationVersionUpdater;
			m_TfsDriverVersionArgs = tfsDriverVersionArgs;
			m_FileSystem = fileSystem;
			m_ChangedFilesParser = changedFilesParser;
			m_AssemblyVersionExtractor = assemblyVersionExtractor;
		}

		public void Execute()
		{
			// Both the changes list and the files it names are resolved relative to SolutionRoot.
			var changesFileLocation = m_FileSystem.Path.Combine(m_TfsDriverVersionArgs.SolutionRoot, m_TfsDriverVersionArgs.ChangedFilesFilePath);

			var dlls = m_ChangedFilesParser.ParseChangedFiles(changesFileLocation)
				.Where(ShouldHandleFile)
				.Select(CombineFullPath)
				.ToList();

			// With no matching files the method returns without touching the version list.
			if(!dlls.Any())
				return;

			foreach(var dll in dlls)
			{
				var version = m_AssemblyVersionExtractor.ExtractVersion(dll);
				// For "X.Compilation\Bin\Foo.dll" the global list entry is keyed "Foo".
				m_TeamFoundationVersionUpdater.UpdateVersionsGlobalList(version.ToString(), m_FileSystem.Path.GetFileNameWithoutExtension(dll));
			}
		}

		private string CombineFullPath(IChangedFile changedFile)
		{
			return m_FileSystem.Path.Combine(
				m_TfsDriverVersionArgs.SolutionRoot,
				changedFile.RelativeFilePath
			);
		}

		private bool ShouldHandleFile(IChangedFile changedFile)
		{
			// The ".Compilation" check is case-sensitive, but the extension check ignores case. So
			// "A.Compilation\B.DLL" passes while "a.compilation\b.dll" does not.
			return changedFile.RelativeFilePath.Contains(".Compilation") &&
				m_FileSystem.Path.GetExtension(changedFile.RelativeFilePath).Equals(".dll", 
				StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Returns the runtime type name, so a subclass reports its own name.
		/// </summary>
		public string Name
		{
			get { return GetType().Name; }
		}
	}
}
