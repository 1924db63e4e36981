using System.Collections.Generic;
using CsvHelper;
using RaltaZa.Blocks.Tests;

using IFileSystem = System.IO.Abstractions.IFileSystem;

namespace RaltaZa.Runners.BuildAnalyzer
{
	public class CsvFileGenerator : ICsvFileGenerator
	{
		private readonly IFileDeleter m_FileDeleter;
		private readonly IFileSystem m_FileSystem;

		public CsvFileGenerator(IFileDeleter fileDeleter, IFileSystem fileSystem)
		{
			m_FileDeleter = fileDeleter;
			m_FileSystem = fileSystem;
		}

		public void GenerateCsvFile<T>(IList<T> records, string filePath)
		{
			// Determine where the file will be created
			var directoryPath = m_FileSystem.Path.GetDirectoryName(filePath);

			// Create the directory if needed
			if (!m_FileSystem.Directory.Exists(directoryPath))
			{
				// A freshly created directory cannot hold the file, so deletion is needed only in
				// the else branch.
				m_FileSystem.Directory.CreateDirectory(directoryPath);
			}
			else
			{
				// Delete the file if it exists
				m_FileDeleter.DeleteFile(filePath);
			}

			// Write the records to the file
			using (var fileWriter = m_FileSystem.File.CreateText(filePath))
			{
				// Disposing the text writer at the end of the block flushes the CSV to disk.
				var csv = new CsvWriter(fileWriter);
				csv.WriteRecords(records);
			}
		}
	}
}
