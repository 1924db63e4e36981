/*
 * Reads versions, hotfix and changeset numbers from text, DLL and assembly info files, and
 * advances a version or removes its patch number.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers
{
	/// <summary>
	/// Intercept is the same attribute as the InterceptAttribute used elsewhere; C# lets the suffix
	/// be dropped.
	/// </summary>
	[Intercept("LoggingInterceptor")]
	public interface IVersionHelper
	{
		Version ReadFromTextFile(string path);
		Version ReadFileVersionFromDll(string path);
		string ReadAttributeFromAssemblyInfoFile(string path);
		Version AdvanceVersion(Version version, int major = 0, int minor = 0, int build = 0, int revision = 0);
		Version RemovePatchNumber(Version version);
		int ReadHotfixNumberFromDll(string path);
		int ReadChangesetNumberFromDll(string path, bool throwOnError);
	}
}
