/*
 * Picks one Change from a list of changes for a failure.
 */
using System.Collections.Generic;
using TeamCitySharp.DomainEntities;

namespace RaltaZa.Helpers.TeamCity
{
    public interface IFindResponsible
    {
        Change Find(IList<Change> failure);
    }
}
