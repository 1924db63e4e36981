namespace RaltaZa.Blocks.Obfuscation
{
    public interface IDotfuscatorConfigurationFileNamesGenerator
    {
        IObfuscationConfiguration GenerateConfiguration();
    }
}
