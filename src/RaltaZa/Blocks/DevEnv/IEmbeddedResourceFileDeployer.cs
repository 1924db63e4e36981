/*
 * DeployEmbeddedFile takes a resource name and a target file name.
 */
namespace RaltaZa.Blocks.DevEnv
{
    public interface IEmbeddedResourceFileDeployer
    {
        void DeployEmbeddedFile(string resourceName, string targetFilename);
    }
}
