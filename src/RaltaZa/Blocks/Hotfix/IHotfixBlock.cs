/*
 * ValidateArgs checks an original version path, a hotfix number and a Version; CreateHotfixFolders
 * takes branded products, that path, a setup disk root and the hotfix number.
 */
using System;
using Autofac.Extras.DynamicProxy2;
using ValraLor.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Blocks.Hotfix
{
    public interface IHotfixBlock
    {
        void ValidateArgs(string cloudShellOriginalVersionPath, int hotfix, Version version);

        void CreateHotfixFolders(IBrandedProduct[] products, string cloudShellOriginalVersionPath,
            string setupDiskRoot, int hotfix);
    }
}
