/*
 * Provides an IRunMemoryTestsBlock whose Run returns immediately without doing anything.
 */
using RaltaZa.Blocks.Tests.Domain;

namespace RaltaZa.Blocks.Tests
{
    public class RunMemoryTestsBlock : IRunMemoryTestsBlock
    {
        public void Run()
        {

        }
    }
}
