/*
 * Pack takes a working directory string and returns nothing.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.AlveZo
{
    public interface IAlveZoBlock
    {
        void Pack(string workingDirectory);
    }
}
