/*
 * Base for products the lazy runner can copy, configure and launch. A subclass supplies a product
 * id and shortcut, and the branded product record is looked up by id and brand to give the name,
 * executable name and drop folder. Configure starts the config executable from the drop folder and
 * Run starts the product's own executable. Both go through RunProcess, which turns failures into
 * exceptions that name the command.
 */
using System;
using System.Diagnostics;
using System.IO;
using RaltaZa;
using RaltaZa.Blocks.Setups;
using RaltaZa.Runners.Lazy.Config2;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation;

namespace RaltaZa.Runners.Lazy.Products
{
    public abstract class LazyProductBase : ILazyProduct
    {
        private readonly ILazyProductDependencies m_ProductDependencies;

        protected LazyProductBase(ILazyProductDependencies productDependencies)
        {
            m_ProductDependencies = productDependencies;
        }

        protected abstract ProductId ProductId { get; }

        public string Alias
        {
            get { return ProductId.ToString(); }
        }
        public string Name
        {
            get { return BrandedProduct.Name; }
        }

        protected virtual BrandName BrandName
        {
            get { return BrandName.CloudShell; }
        }

        /// <summary>
        /// Gives the full path of the product executable in the drop folder, or null when the
        /// product has no executable name. Run treats null as nothing to start.
        /// </summary>
        public string RunFilename
        {
            get
            {
                // some products are web apps.
                if(string.IsNullOrEmpty(ApplicationExeName)) return null;
                var path = DropFolder;
                path = Path.Combine(path, ApplicationExeName);
                return path;
            }
        }

        protected virtual string ApplicationExeName
        {
            get { return BrandedProduct.ApplicationExeName; }
        }

        public virtual string RunArguments
        {
            get { return string.Empty; }
        }

        protected virtual string ConfigArguments
        {
            get { return string.Empty; }
        }

        protected virtual string ConfigSilentArguments
        {
            get { return "/silent"; }
        }

        public abstract string Shortcut { get; }

        protected IConfig2Helper Config2Helper
        {
            get { return m_ProductDependencies.Config2Helper; }
        }

        private IBrandedProduct BrandedProduct
        {
            // Each access calls the repository again, so every property built on it does its own
            // lookup.
            get { return m_ProductDependencies.BrandedProductsRepository.GetBrandedProduct(ProductId, BrandName); }
        }

        public virtual string DropFolder
        {
            get
            {
                var setupProductInfo = new SetupProductInfo(BrandedProduct, m_ProductDependencies.LazyArgs);
                return setupProductInfo.DropFolder;
            }
        }

        public virtual void CopyToDrop()
        {
            var setupProductInfo = new SetupProductInfo(BrandedProduct, m_ProductDependencies.LazyArgs);
            m_ProductDependencies.CopyFilesToDropBlock.CopyProduct(setupProductInfo);
        }

        /// <summary>
        /// The config executable sits in the drop folder, or in its Config subfolder for web
        /// products. With silent and debug both set, the default arguments are "/silent
        /// /Debug:true". Subclasses that blank the silent arguments get " /Debug:true" with a
        /// leading space.
        /// </summary>
        public virtual void Configure(bool silent, bool debug, bool waitForExit = true)
        {
            var filename = DropFolder;
            if (BrandedProduct.IsWebProduct)
            {
                filename = Path.Combine(filename, "Config");
            }
            filename = Path.Combine(filename, "QsConfig.exe");

            var optionalArgs = string.Empty;
            if (debug) optionalArgs += " /Debug:true";

            if (silent) RunProcess(filename, ConfigSilentArguments + optionalArgs, waitForExit);
            else RunProcess(filename, ConfigArguments + optionalArgs, waitForExit);
        }

        public virtual void Run(bool debug)
        {
            if (string.IsNullOrEmpty(RunFilename)) return;
            var optionalArgs = string.Empty;
            if (debug) optionalArgs += " /Debug:true";
            // Run passes false for waiting, so the product process is waited on and its exit code
            // checked only in verbose mode.
            RunProcess(RunFilename, RunArguments + optionalArgs, false);
        }

        internal void RunProcess(string filename, string args = "", bool waitForExit = true)
        {
            var process = new Process
            {
                StartInfo =
                    {FileName = Path.GetFileName(filename), WorkingDirectory = Path.GetDirectoryName(filename), Arguments = args}
            };
            try
            {
                process.Start();
                // Verbose forces a wait even when the caller passed false, so in that mode any
                // nonzero exit code fails the step.
                if (waitForExit || m_ProductDependencies.LazyArgs.Verbose)
                {
                    process.WaitForExit();
                    if (process.ExitCode != 0) throw new RaltaZaFailedException("Exit code " + process.ExitCode);
                }
            }
            catch (RaltaZaFailedException ex)
            {
                // An exit-code failure is rethrown with the command line in front of its message,
                // and the original exception is not kept as the inner exception.
                throw new RaltaZaFailedException(String.Format("Command failed: {0} {1}. {2}", filename, args, ex.Message));
            }
            catch (Exception ex)
            {
                // Any other error, such as the file not being found, is wrapped with the command
                // line and kept as the inner exception.
                throw new Exception(String.Format("Error in command: {0} {1}", filename, args), ex);
            }
            finally
            {
                process.Dispose();
            }
        }
    }
}
