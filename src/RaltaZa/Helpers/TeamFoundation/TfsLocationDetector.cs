/*
 * Finds TF.exe by checking a fixed list of install paths in order. It returns the first path that
 * exists, or throws FileNotFoundException naming every path tried.
 */
using System.IO;
using System.Linq;
using System.IO.Abstractions;

namespace RaltaZa.Helpers.TeamFoundation
{
	public class TfsLocationDetector : ITfsLocationDetector
	{
		private readonly IFileSystem m_FileSystem;
		private readonly string[] m_TfExeLocations = new string[]{
		                                               	@"C:\Program Files (x86)\Microsoft Visual Studio 12.0\Common7\IDE\TF.exe",
		                                               	@"C:\Program Files (x86)\Microsoft Visual Studio 11.0\Common7\IDE\TF.exe",
		                                               	@"C:\Program Files (x86)\Microsoft Visual Studio 10.0\Common7\IDE\TF.exe"
		                                               };

		public TfsLocationDetector(IFileSystem fileSystem)
		{
			m_FileSystem = fileSystem;
		}

		public string FindTfLocation()
		{
			// Array order sets priority, so the first listed path that exists is returned even if
			// later ones also exist.
			var location = m_TfExeLocations.FirstOrDefault(m_FileSystem.File.Exists);
			if (location == null)
				throw new FileNotFoundException("TF.exe was not found in: " + string.Join(", ", m_TfExeLocations));
			return location;
		}
	}
}
