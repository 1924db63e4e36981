/*
 * Finds the changesets that annotate given code text in a file.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace RaltaZa.Helpers.TeamFoundation
{
    public interface ITeamFoundationAnnotation
    {
        IList<Changeset> GetAnnotationChangesets(string filepath, string codeText);
    }
}
