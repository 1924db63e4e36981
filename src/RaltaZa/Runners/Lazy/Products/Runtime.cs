/*
 * Defines five concrete lazy products on LazyProductBase. Each names its ProductId and its
 * two-letter shortcut, and overrides launch details where it differs from the base. Znavot
 * replaces interactive configuration. Portal and Runner point at specific executables. Monitor
 * builds its run arguments from a root folder option.
 */
using System;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.Lazy.Products
{
    public class Runtime : LazyProductBase, IRuntime
    {
        public Runtime(ILazyProductDependencies productDependencies ) : base(productDependencies) { }

        protected override ProductId ProductId { get { return ProductId.Runtime; } }
        public override string Shortcut { get { return "rt"; } }
    }

    public class Znavot : LazyProductBase, IZnavot
    {
        public Znavot(ILazyProductDependencies productDependencies) : base(productDependencies) { }

        protected override ProductId ProductId { get { return ProductId.Znavot; } }
        public override string Shortcut { get { return "zn"; } }
        public override string RunArguments { get { return "console"; } }
        /// <summary>
        /// In silent mode, configuration falls back to the base with debug passed through. The base
        /// call receives only silent and debug, so it uses its own default for waitForExit.
        /// </summary>
        public override void Configure(bool silent, bool debug, bool waitForExit = true)
        {
            if(silent)
            {
                base.Configure(true,debug);
            }
            else
            {
                // In interactive mode, this starts the config service when needed. It opens this
                // product's config page only when RunServiceIfNeeded returns true.
                var needToOpen = Config2Helper.RunServiceIfNeeded();
                if(needToOpen) Config2Helper.OpenConfigPage(ProductId);
            }
        }
    }
    public class Portal : LazyProductBase, IPortal
    {
        public Portal(ILazyProductDependencies productDependencies) : base(productDependencies) { }

        protected override ProductId ProductId { get { return ProductId.Portal; } }
        public override string RunArguments { get { return "console"; } }
        public override string Shortcut { get { return "po"; } }
        /// <summary>
        /// Path.Combine joins the Config subfolder and the watchdog executable with the platform
        /// separator, giving Config\QsPortalIisExpressWatchDog.exe on Windows.
        /// </summary>
        protected override string ApplicationExeName { get { return System.IO.Path.Combine("Config", "QsPortalIisExpressWatchDog.exe"); } }
    }

    public class Runner : LazyProductBase, IRunner
    {
        /// <summary>
        /// A compile-time constant that can be read without creating a Runner; Shortcut returns the
        /// same value.
        /// </summary>
        public const string RunnerShortcut = "ru";
        public Runner(ILazyProductDependencies productDependencies) : base(productDependencies) { }

        protected override ProductId ProductId { get { return ProductId.Runner; } }
        public override string Shortcut { get { return RunnerShortcut; } }
        protected override string ApplicationExeName { get { return @"QsTestShellRunner.exe"; } }
    }

    public class Monitor : LazyProductBase , IMonitor
    {
        private readonly IRootFolderOption m_RootFolderOption;

        public Monitor(ILazyProductDependencies productDependencies, IRootFolderOption rootFolderOption) : base(productDependencies)
        {
            m_RootFolderOption = rootFolderOption;
        }

        protected override ProductId ProductId { get { return ProductId.Monitor; } }
        public override string Shortcut { get { return "mo"; } }
        public override string RunArguments
        {
            get
            {
                // Read on each access, so it reflects the option's current Root. A null or empty
                // root yields an empty string; a root of D:\x yields "/root=D:\x".
                return string.IsNullOrEmpty(m_RootFolderOption.Root) ? 
                    string.Empty : 
                    "/root=" + m_RootFolderOption.Root;
            }
        } 
    }
}
