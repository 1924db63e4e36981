/*
 * MinifySingleFile acts on one file path and returns nothing.
 */
namespace RaltaZa.Blocks.Compressor
{
    public interface IJavascriptFileMinifier
    {
        void MinifySingleFile(string filePath);
    }
}
