/*
 * TFS server URL; since it is const, other assemblies inline it at compile time.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public static class TeamFoundationConsts
    {
        public const string TeamFoundationServerUrl = "http://tfs.example:8080/tfs";
    }
}
