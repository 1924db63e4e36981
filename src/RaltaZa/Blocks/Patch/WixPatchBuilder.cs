/*
 * Produces a Windows Installer patch (.msp) for one product by running the WiX command-line tools
 * over an old build and a new build. Build first copies each build's .wixpdb into the product's
 * msp folder, rewriting its file paths to point into the matching msi folder. It then runs torch
 * on the two rewritten files to get a diff transform, runs candle and light on the patch .wxs to
 * get a .wixmsp, and finally runs pyro to merge the two into the .msp. Every tool runs through
 * ExecuteWixCommand, which throws InvalidOperationException on a non-zero exit code. Only pyro's
 * failures are screened; the other steps let the exception propagate. All intermediate files are
 * written to the msp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using ValraLor.Infrastructure.Common.Threading;
using RaltaZa.Blocks.Setups;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Patch
{
    public class WixPatchBuilder : IWixPatchBuilder
    {
        private readonly IRaltaZaLogger m_Logger;
        /// <summary>
        /// The tools are run from this fixed install folder, and the four tool paths below are
        /// built from it at compile time.
        /// </summary>
        private const string WindowsInstallerBinFolder = @"c:\Program Files (x86)\Windows Installer XML v3.5\bin\";
        private const string PyroPath = WindowsInstallerBinFolder + "pyro.exe";
        private const string TorchPath = WindowsInstallerBinFolder + "torch.exe";
        private const string CandlePath = WindowsInstallerBinFolder + "candle.exe";
        private const string LightPath = WindowsInstallerBinFolder + "light.exe";

        public WixPatchBuilder(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        /// <summary>
        /// The steps run in a fixed order because each one uses the previous one's output: both
        /// pdbs must exist before torch runs, and pyro needs both the diff and the .wixmsp. The
        /// returned .msp path comes from PyroTheDiff and may be returned even after a pyro failure
        /// that was only logged as a warning.
        /// </summary>
        public string Build(SetupProductInfo setupProductInfo, WixProductInfo oldWixProductInfo
                            , WixProductInfo newWixProductInfo, string patchWxsFile, Version patchVersion
                            , bool verboseWix)
        {
            var msiName = setupProductInfo.BrandedProduct.MsiName;
            var mspFolder = setupProductInfo.MspFolder;
            // Created first because every intermediate file, including the rewritten pdbs, is
            // saved here. CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(mspFolder);
            // The "Old" and "New" suffixes keep the two rewritten pdbs apart in the shared folder,
            // e.g. <MsiName>Old.wixpdb and <MsiName>New.wixpdb.
            var pathToReplacedSourcePdb = ReplacePathInPdbFile(oldWixProductInfo.WixPdbPath
                , oldWixProductInfo.MsiFolder
                , msiName + "Old"
                , mspFolder);

            var pathToReplacedTargetPdb = ReplacePathInPdbFile(newWixProductInfo.WixPdbPath
               , newWixProductInfo.MsiFolder
               , msiName + "New"
               , mspFolder);

            
            m_Logger.Info("Run the Torch");
            string diffResultPath = TorchThePdbs(mspFolder, pathToReplacedSourcePdb, pathToReplacedTargetPdb, verboseWix);
            m_Logger.Info("Candle and light the patch.wxs");
            var wixmsp = CandleAndLight(mspFolder, patchWxsFile, patchVersion, verboseWix);
            m_Logger.Info("Run the Pyro");
            var mspFilePath = Path.Combine(mspFolder, setupProductInfo.BrandedProduct.MsiName + ".msp");
            return PyroTheDiff(mspFilePath, diffResultPath, wixmsp, verboseWix);
        }

        private string CandleAndLight(string mspFolder, string patchWxsFile, Version patchVersion,  bool verboseWix)
        {
            var wixObjFile = Path.Combine(mspFolder, "Patch.wixobj");
            // patchVersion fills both preprocessor variables. The object file always goes to
            // Patch.wixobj, so a second run in the same folder overwrites it.
            ExecuteWixCommand(CandlePath, string.Format("-dProductVersion={0} -dVersionWithPatch={1} \"{2}\" -out \"{3}\""
                , patchVersion, patchVersion, patchWxsFile, wixObjFile), verboseWix);
            var wixmsp = Path.Combine(mspFolder, "Patch.wixmsp");
            ExecuteWixCommand(LightPath, string.Format("-notidy \"{0}\" -out \"{1}\"", wixObjFile, wixmsp), verboseWix);
            return wixmsp;
        }

        private string TorchThePdbs(string mspFolder, string pathToReplacedSourcePdb, string pathToReplacedTargetPdb, bool verboseWix)
        {
            var diffWixmstFile = Path.Combine(mspFolder, "diff.wixmst");
            // The old pdb goes first and the new pdb second. The transform is written to
            // diff.wixmst in the msp folder.
            var torchArguments = string.Format("-notidy -p -xi \"{0}\" \"{1}\" -out \"{2}\"", pathToReplacedSourcePdb, pathToReplacedTargetPdb, diffWixmstFile);
            
            ExecuteWixCommand(TorchPath, torchArguments, verboseWix);            
            return diffWixmstFile;
        }

        private string PyroTheDiff(string mspFilePath, string pathToDiffFile, string patchWixmsp, bool verboseWix)
        {
            // The .wixmsp from light is the main input, and the torch transform is passed with -t
            // under the name RTM.
            var pyroArguments = string.Format("-notidy \"{0}\" -out \"{1}\" -t RTM \"{2}\"", patchWixmsp, mspFilePath, pathToDiffFile);
            try
            {
                ExecuteWixCommand(PyroPath, pyroArguments, verboseWix);
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException, the type ExecuteWixCommand throws, is screened
                // here. A message containing PYRO0305 or PYRO1079 becomes a hard
                // RaltaZaFailedException. Anything else is logged as a warning, and the .msp path
                // is still returned. If both codes appear, the PYRO1079 check runs last, so the
                // logged text is the bare message without the 0305 explanation.
                string warningMessage = null;

                if (ex.Message.Contains(@"PYRO0305"))
                {
                    warningMessage = ex.Message + Environment.NewLine +
                        "The error PYRO0305 means that some folders were removed from the 'tagretProductFolder'. we support removing of files but not of entire folders.";
                }

                if (ex.Message.Contains(@"PYRO1079"))
                {
                    warningMessage = ex.Message;
                }

                if (warningMessage != null)
                {
                    m_Logger.ErrorFormat("Error creating {0}: {1}", mspFilePath, warningMessage);
                    throw new RaltaZaFailedException("Patch Creation Failed");
                }
                m_Logger.Warn("Creating {0} ended with: {1}", mspFilePath, ex.Message);
            }

            return mspFilePath;
        }

        /// <summary>
        /// Blocks until the process has finished, via Start then Join. When verboseWix is set, " -v
        /// " is appended to the argument string.
        /// </summary>
        private void ExecuteWixCommand(string exePath, string exeArguments, bool verboseWix)
        {
            m_Logger.Info("ExecuteWixCommand: {0} {1}", exePath, exeArguments);
            var process = new RunProcessThread(exePath, true);
            process.StartInfo.Arguments = exeArguments + (verboseWix ? " -v " : ""); 
            process.Start();
            process.Join();
            // On a non-zero exit code, the error text comes first and the output follows on a new
            // line. Both go into the exception message after the "Error executing: " prefix, and
            // PyroTheDiff searches that message for tool error codes. A zero exit code only logs
            // the output.
            if (process.ExitCode != 0)
            {
                var allMessages = string.Empty;
                if (process.HasError) allMessages += process.ProcessError;
                if (process.HasOutput) allMessages += Environment.NewLine + process.ProcessOutput;
                m_Logger.Info(string.Format("ExecuteWixCommand: {0}", allMessages));

                throw new InvalidOperationException("Error executing: " + allMessages);
            }

            if (process.HasOutput)
            {
                m_Logger.Info("ExecuteWixCommand output: {0}", process.ProcessOutput);
                m_Logger.Info(String.Format("ExecuteWixCommand output: {0}", process.ProcessOutput));
            }
        }

        /// <summary>
        /// Loads the pdb XML, rewrites paths in the WixFile and Icon tables, and saves the result
        /// as &lt;productOutputName&gt;.wixpdb in mspFolder, leaving the source pdb as it was. The
        /// files root is resolved once and used as the new root for every row.
        /// </summary>
        private string ReplacePathInPdbFile(string pdbFilePath, string productFolderPath, string productOutputName, string mspFolder)
        {
            var doc = GetXmlDocument(pdbFilePath);
            var docElement = doc.DocumentElement;
            var xmlNodeList = docElement.GetElementsByTagName("table");
            var filesRootUnderMsiFolder = GetFilesRootUnderMsiFolder(productFolderPath);
            
            foreach (XmlNode xmlnode in xmlNodeList)
            {
                // Attributes["name"] is read on every table element, so each one must carry a name
                // attribute.
                if (xmlnode.Attributes["name"].Value == "WixFile")
                {
                    // First pass: takes the directory of each row's seventh field, which the code
                    // treats as a file path, and keeps the shortest one as the common root. E.g.
                    // X:\build\bin\a.dll and X:\build\bin\sub\b.dll give X:\build\bin.
                    string minPath = null;
                    foreach (var item in xmlnode.ChildNodes)
                    {
                        var node = (XmlNode)item;
                        var path = Path.GetDirectoryName(node.ChildNodes.Item(6).InnerText);
                        if (minPath == null || minPath.Length > path.Length)
                        {
                            minPath = path;
                        }
                    }
                    
                    foreach (var item in xmlnode.ChildNodes)
                    {
                        var node = (XmlNode)item;
                        var originalFilePath = node.ChildNodes.Item(6).InnerText;
                        // String.Replace swaps every occurrence of the root. With files root F,
                        // the example rows become F\a.dll and F\sub\b.dll, so subfolders below the
                        // root are kept.
                        var processedFolderPath = originalFilePath.Replace(minPath, filesRootUnderMsiFolder);
                        // A missing target gets an empty placeholder file, created along with its
                        // folder, so every rewritten path exists on disk.
                        if (!File.Exists(processedFolderPath))
                        {
                            m_Logger.Info("File missing: {0}", processedFolderPath);
                            var folder = Path.GetDirectoryName(processedFolderPath);
                            Directory.CreateDirectory(folder);
                            File.WriteAllText(processedFolderPath, "");
                            m_Logger.Info("File and path Created - zero size: {0}", processedFolderPath);
                            
                        }
                        // The row is updated whether or not its file had to be created.
                        node.ChildNodes.Item(6).InnerText = processedFolderPath;
                    }
                }

                if (xmlnode.Attributes["name"].Value == "Icon")
                {
                    // Every Icon row gets the same file: program.ico under the files root if it
                    // exists, otherwise QsConfig.exe there. If neither exists, the second field is
                    // left unchanged.
                    foreach (var item in xmlnode.ChildNodes)
                    {
                        var node = (XmlNode)item;
                        var path = Path.Combine(filesRootUnderMsiFolder, "program.ico");
                        if (File.Exists(path))
                        {
                            node.ChildNodes.Item(1).InnerText = path;
                        }
                        else
                        {
                            path = Path.Combine(filesRootUnderMsiFolder, "QsConfig.exe");
                            if (File.Exists(path))
                            {
                                node.ChildNodes.Item(1).InnerText = path;
                            }
                        }
                    }
                }
            }

            var newFilePath = Path.Combine(mspFolder, productOutputName + ".wixpdb");
            doc.Save(newFilePath);
            return newFilePath;
        }

        /// <summary>
        /// Setting XmlResolver to null stops external resources from being resolved during loading.
        /// The reader is closed once the document is in memory.
        /// </summary>
        private static XmlDocument GetXmlDocument(string filePath)
        {
            var reader = new XmlTextReader(filePath);
            var doc = new XmlDocument {XmlResolver = null};
            doc.Load(reader);
            reader.Close();
            return doc;
        }

        /// <summary>
        /// Walks down exactly three levels below msiRoot, taking the first subfolder enumerated at
        /// each level; the third one is the files root. A level with no subfolder makes First throw
        /// InvalidOperationException.
        /// </summary>
        private static string GetFilesRootUnderMsiFolder(string msiRoot)
        {
            var productNameRoot = Directory.EnumerateDirectories(msiRoot).First();
            var installDirDir = Directory.EnumerateDirectories(productNameRoot).First();
            var filesRoot = Directory.EnumerateDirectories(installDirDir).First();
            return filesRoot;
        }
    }
}
