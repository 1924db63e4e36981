/*
 * Builds a hotfix patch folder by comparing each product's newly built setup files with those of
 * an original release and copying only new or changed files. For a nonzero hotfix, ValidateArgs
 * runs first: it checks that the original release folder exists and that its QsSetup.exe matches
 * the current version in major, minor and build. CreateHotfixFolders then walks the products,
 * skipping the knowledge web product, and copies the differing files into a '<brand>Hotfix' folder
 * under the setup disk root. It then renames that folder after the original release folder with '
 * Patch <n>' appended. Only the Valralor brand is mapped, so every product is copied under that
 * brand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using RaltaZa.Blocks.Setups;
using RaltaZa.Helpers;
using RaltaZa.Logging;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Blocks.Hotfix
{
    internal class HotfixBlock : IHotfixBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IFileSystem m_FileSystem;
        private readonly IVersionHelper m_VersionHelper;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileComparer m_FileComparer;

        private const string Hotfix = "Hotfix";
        private const string Patch = " Patch ";
        private const string Content = "Content";

        public HotfixBlock(IBuildInfo buildInfo, IFileSystem fileSystem, IVersionHelper versionHelper, IRaltaZaLogger logger, IFileComparer fileComparer)
        {
            m_BuildInfo = buildInfo;
            m_FileSystem = fileSystem;
            m_VersionHelper = versionHelper;
            m_Logger = logger;
            m_FileComparer = fileComparer;
        }

        public void ValidateArgs(string cloudShellOriginalVersionPath, int hotfix, Version version)
        {
            m_Logger.Info("inside HotfixBlock.ValidateArgs, hotfix:{0} ", hotfix);
            m_Logger.Info("cloudShellOriginalVersionPath:{0} ", cloudShellOriginalVersionPath);

            // When hotfix is zero, the original-version folder is not checked at all.
            if (hotfix != 0)
            {
                CheckDirectoryExistsAndHasRightContent(cloudShellOriginalVersionPath, version);
            }
        }

        /// <summary>
        /// Throws RaltaZaFailedException when the folder is absent, or when its Data\QsSetup.exe
        /// file version differs from the given version in major, minor or build. The revision is
        /// ignored, so 5.0.1234.7 against 5.0.1234.2 passes.
        /// </summary>
        private void CheckDirectoryExistsAndHasRightContent(string originalVersionPath, Version version)
        {
            //Check directory existence
            if (!m_FileSystem.Directory.Exists(originalVersionPath)) throw new RaltaZaFailedException(string.Format("Hotfix number is not zero and the {0} doesn't exists", originalVersionPath));

            //Check version
            var originalQsSetup = m_FileSystem.Path.Combine(originalVersionPath, "Data", "QsSetup.exe");
            var originalVersion = m_VersionHelper.ReadFileVersionFromDll(originalQsSetup);
            if (GetLast3Digits(version) != GetLast3Digits(originalVersion))
            {
                throw new RaltaZaFailedException($"Hotfix versions don't match: {version}, {originalVersion}");
            }
        }

        private static String GetLast3Digits(Version version)
        {
            return $"{version.Major}.{version.Minor}.{version.Build}";
        }

        public void CreateHotfixFolders(IBrandedProduct[] products, string cloudShellOriginalVersionPath,
                                        string setupDiskRoot, int hotfix)
        {
            m_Logger.Info("inside HotfixBlock.CreateHotfixFolders, hotfix:{0}", hotfix);
            m_Logger.Info("cloudShellOriginalVersionPath:{0} ", cloudShellOriginalVersionPath);
            m_Logger.Info("CreateHotfixFolders Products:{0}", String.Join(Environment.NewLine, products.Select(x => "BrandName:" + x.BrandName + " ProductName:" + x.Name)));
            // Maps each brand to the folder holding its original release. It supplies the
            // original-side roots in CopyProduct and drives the rename loop below.
            var originalVersionPaths = new Dictionary<BrandName, string>
            {
                { BrandName.Valralor, cloudShellOriginalVersionPath }
            };

            foreach (var product in products)
            {
                // Products whose ProductId is KnowledgeWeb get no hotfix content.
                if (IsKnowledgeBase(product)) continue;
                m_Logger.Info("product:{0} brandName: {1}", product.Name, product.BrandName);
                // Every product is copied under the Valralor brand folders whatever its own
                // BrandName. Its BrandName only selects the subfolder through GetBrandForPath.
                CopyProduct(setupDiskRoot, product, BrandName.Valralor,   originalVersionPaths);
              
                
            }

            // Runs after all products are copied. Each '<brand>Hotfix' folder is moved beside
            // itself to the original folder's last path segment plus ' Patch ' and the number. For
            // example, an original folder ending in "Valralor 9.1" with hotfix 3 turns
            // ...\ValralorHotfix into ...\Valralor 9.1 Patch 3.
            foreach (var kvp in originalVersionPaths)
            {
                var newDirectoryName = m_FileSystem.Path.GetFileName(kvp.Value);
                var currentPatchRootPath = GetHotfixRootPath(setupDiskRoot, kvp.Key);

                var newDirectoryPath = m_FileSystem.Path.Combine(
                 m_FileSystem.Path.GetDirectoryName(currentPatchRootPath), newDirectoryName + Patch + hotfix);

                m_FileSystem.DirectoryInfo.FromDirectoryName(currentPatchRootPath).MoveTo(newDirectoryPath);
            }
        }

        private static bool IsKnowledgeBase(IBrandedProduct product)
        {
            return product.ProductId == ProductId.KnowledgeWeb;
        }

        /// <summary>
        /// Mirrors one product's current output tree onto the original release's tree. A file goes
        /// into the hotfix content folder when the original has no counterpart or when the contents
        /// differ; identical files are left out. The layout below the product's root is kept.
        /// </summary>
        private void CopyProduct(string setupDiskRoot, IBrandedProduct product, BrandName brandName, Dictionary<BrandName, string> originalVersionPaths)
        {
            m_Logger.Info("CopyProduct - brandName: {0} productName: {1} productBrand: {2}", brandName, product.Name, product.BrandName);
            var productInfo = new SetupProductInfo(product, m_BuildInfo);

            // Current files sit under <setupDiskRoot>\<brand>, then the product's output disk
            // path, then Valralor\<brand or Quali>\<relative path>. The original root on the next
            // line has the same shape under the original release folder, so one prefix swap lines
            // the two trees up.
            var currentFilesPath = m_FileSystem.Path.GetFullPath(m_FileSystem.Path.Combine(productInfo.GetOutputDiskPath(m_FileSystem.Path.Combine(setupDiskRoot, brandName.ToString())), "Valralor", GetBrandForPath(product.BrandName, product.IsBrandless), product.RelativeOutputDiskPath));

            var originalFilesPath = m_FileSystem.Path.GetFullPath(m_FileSystem.Path.Combine(productInfo.GetOutputDiskPath(originalVersionPaths[brandName]), "Valralor", GetBrandForPath(product.BrandName, product.IsBrandless), product.RelativeOutputDiskPath));

            var currentPatchPath = GetHotfixRootPath(setupDiskRoot, brandName); 
            // Hotfix content goes to <setupDiskRoot>\<brand>Hotfix\Data\Content\<relative path>.
            var currentPatchContentPath = m_FileSystem.Path.Combine(currentPatchPath, "Data", Content, product.RelativeOutputDiskPath); 

            var currentFilesPaths = m_FileSystem.Directory.GetFiles(currentFilesPath, "*.*", SearchOption.AllDirectories);

            foreach (var currentFilePath in currentFilesPaths)
            {
                // Counterparts are found by swapping the current root prefix for the original or
                // hotfix root. GetFullPath above puts the root in the same absolute form as the
                // paths GetFiles returns.
                var originalFilePath = currentFilePath.Replace(currentFilesPath, originalFilesPath);
                var hotfixFilePath = currentFilePath.Replace(currentFilesPath, currentPatchContentPath);
                var hotfixFileName = m_FileSystem.Path.GetFileName(hotfixFilePath);
                var hotfixDirectoryName = m_FileSystem.Path.GetDirectoryName(hotfixFilePath);
                var hotfixTargetFilePath = m_FileSystem.Path.Combine(hotfixDirectoryName, hotfixFileName);

                if (m_FileSystem.File.Exists(originalFilePath))
                {
                    if (!m_FileComparer.CompareFiles(currentFilePath, originalFilePath))
                    {
                        CopyAndCreateDirectoryIfNeeded(currentFilePath, hotfixTargetFilePath);
                    }
                }
                else
                {
                    CopyAndCreateDirectoryIfNeeded(currentFilePath, hotfixTargetFilePath);
                }
            }
        }

        /// <summary>
        /// Brandless products go under a fixed "Quali" folder instead of their brand name.
        /// </summary>
        private static string GetBrandForPath(BrandName brandName, bool isBrandless)
        {
            return isBrandless ? "Quali" : brandName.ToString();
        }

        private string GetHotfixRootPath(string setupDiskRoot, BrandName brandName)
        {
            return m_FileSystem.Path.GetFullPath(m_FileSystem.Path.Combine(setupDiskRoot, brandName + Hotfix));
        }

        /// <summary>
        /// Creates the target directory chain first; CreateDirectory does nothing when it already
        /// exists. Read-only is cleared on the source before the overwriting copy and on the copy
        /// afterwards, so neither flag blocks a later overwrite or delete.
        /// </summary>
        private void CopyAndCreateDirectoryIfNeeded(string currentFilePath, string hotfixFilePath)
        {
            m_FileSystem.Directory.CreateDirectory(m_FileSystem.Path.GetDirectoryName(hotfixFilePath));
            m_FileSystem.FileInfo.FromFileName(currentFilePath).IsReadOnly = false;
            m_FileSystem.File.Copy(currentFilePath, hotfixFilePath, true);
            m_FileSystem.FileInfo.FromFileName(hotfixFilePath).IsReadOnly = false;
        }
    }
}
