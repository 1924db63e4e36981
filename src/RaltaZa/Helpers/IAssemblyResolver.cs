/*
 * Resolves the assembly found at a given file path.
 */
namespace RaltaZa.Helpers
{
    public interface IAssemblyResolver
    {
        void ResolveAssembly(string assemblyPath);
    }
}
