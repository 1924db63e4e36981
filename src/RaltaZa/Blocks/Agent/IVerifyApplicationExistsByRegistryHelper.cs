/*
 * Verify takes an app name, root key and value name and returns a string; the hive defaults to
 * LocalMachine and the view to Registry32.
 */
using Microsoft.Win32;

namespace RaltaZa.Blocks.Agent
{
    public interface IVerifyApplicationExistsByRegistryHelper
    {
        string Verify(string appName, string rootKey, string valueName, 
            RegistryHive hive = RegistryHive.LocalMachine,
            RegistryView registryView = RegistryView.Registry32);
    }
}
