/*
 * String constants for test type names, kept in a struct that holds only consts and is used like a
 * static class.
 */
namespace RaltaZa.Helpers.TeamFoundation
{
    public struct TeamFoundationType
    {
        public const string API = "API";
        public const string Documentation = "Documentation";
        public const string Functional = "Functional";
        public const string GUI = "GUI";
        public const string Interoperability = "Interoperability";
        /// <summary>
        /// The value holds spaces and a slash, unlike its identifier.
        /// </summary>
        public const string LinguisticSyntax = "Linguistic / Syntax";
        public const string Performance = "Performance";
        public const string Security = "Security";
        public const string Usability = "Usability";
    }
}
