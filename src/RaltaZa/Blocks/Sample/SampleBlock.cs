/*
 * Writes its argument to a fixed file when another fixed file exists, otherwise throws, and
 * returns the argument with "1" appended, for example "ab" gives "ab1".
 */
using System;
using System.IO.Abstractions;
namespace RaltaZa.Blocks.Sample
{
	public class SampleBlock : ISampleBlock
	{
		private readonly IFileSystem m_FileSystem;
		
		public SampleBlock(IFileSystem fileSystem)
		{
			m_FileSystem = fileSystem;
		}
		
		public string Do(string myArg1)
		{
			if (!m_FileSystem.File.Exists(@"C:\myfile.txt"))
				throw new Exception();
			
			m_FileSystem.File.WriteAllText(@"C:\bla.txt", myArg1);
			return myArg1 + "1";
		}
	}
}
