/*
 * Finds who last changed a given piece of code in a class's source files. It searches the solution
 * tree for files named after the class, annotates each file, and turns every changeset whose
 * annotated line contains the code text into a CodeOwnership record.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;

namespace RaltaZa.Helpers.TeamFoundation
{
    public class CodeOwnerFinder : ICodeOwnerFinder
    {
        private readonly IFileSystem m_FileSystem;
        private readonly ITeamFoundationAnnotation m_TeamFoundationAnnotation;

        public CodeOwnerFinder(IFileSystem fileSystem, ITeamFoundationAnnotation teamFoundationAnnotation)
        {
            m_FileSystem = fileSystem;
            m_TeamFoundationAnnotation = teamFoundationAnnotation;
        }

        public IList<ICodeOwnership> FindCodeOwner(string solutionRoot, string className, string codeString)
        {
           // The pattern className + ".*" matches any extension in every subdirectory: "Foo" finds
           // Foo.cs and Foo.xaml alike. No match yields an empty result.
           var sourceFiles = m_FileSystem.Directory.GetFiles(solutionRoot, className + ".*", System.IO.SearchOption.AllDirectories);
            // One record is produced per matching annotated line per file. The same changeset can
            // therefore appear more than once.
            var results = from f in sourceFiles
                          from c in m_TeamFoundationAnnotation.GetAnnotationChangesets(f, codeString)
                          select new CodeOwnership(c.Owner, c.OwnerDisplayName, f, c.ChangesetId, c.Comment);

            return results.Cast<ICodeOwnership>().ToList();
        }
    }
}
