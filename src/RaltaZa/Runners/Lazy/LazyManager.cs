/*
 * Runs one lazy session over a set of products: after an optional help screen, it kills their
 * running processes, can build pending changes and compile the Testing and library solutions,
 * copies the products to their drop, configures them and starts them. Do reads each step's switch
 * from the modes array and always runs the steps in that fixed order. Killing, copying and running
 * fan out across products through RunInParallel, while configuring goes one product at a time.
 * Copy and configure failures are logged and rethrown, so the session stops; run failures are only
 * logged, so the other products still start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using RaltaZa.Runners.BuildPendingChanges;
using RaltaZa.Runners.Lazy.Products;
using RaltaZa.Runners.ParallelBuild;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.Helpers;

namespace RaltaZa.Runners.Lazy
{
    public class LazyManager : ILazyManager
    {
        private readonly ILazyHelp m_LazyHelp;
        /// <summary>
        /// Supplies SolutionRoot to the pending-changes build and to both solution compiles.
        /// </summary>
        private readonly IBuildInfo m_BuildInfo;

        public LazyManager(ILazyHelp lazyHelp, IBuildInfo buildInfo)
        {
            m_LazyHelp = lazyHelp;
            m_BuildInfo = buildInfo;
        }

        /// <summary>
        /// Help wins over every other mode: it prints usage and returns before anything is killed.
        /// Example: with modes [SkipRun], the pending-changes build is skipped, because any one of
        /// SkipBuildPendingChanges, SkipCopy or SkipRun suppresses it; the products are still
        /// copied but never started.
        /// </summary>
        public void Do(ILazyProduct[] products, LazyMode[] modes, string catalogPath)
        {
            if (IsModeEnabled(LazyModes.Help, modes))
            {
                m_LazyHelp.DisplayHelp();
                return;
            }
            // Killing is unconditional, so the matching processes end even when both copying and
            // running are skipped.
            KillProducts(products);

            if (!IsModeEnabled(LazyModes.SkipBuildPendingChanges, modes)
                && !IsModeEnabled(LazyModes.SkipCopy, modes)
                && !IsModeEnabled(LazyModes.SkipRun, modes))
                BuildPendingChanges(catalogPath);

            if (IsModeEnabled(LazyModes.CompileTesting, modes))
                CompileTestingSolution(catalogPath);

            if (IsModeEnabled(LazyModes.CompileLibraries, modes))
                CompileLibrariesSolution(catalogPath);

            if (!IsModeEnabled(LazyModes.SkipCopy, modes))
                CopyProducts(products);

            // SilentConfig alone is enough to configure, Config alone configures non-silently, and
            // DebugConfig only has an effect when one of those two is present.
            if (IsModeEnabled(LazyModes.Config, modes)
                || IsModeEnabled(LazyModes.SilentConfig, modes))
                ConfigureProducts(products,
                    IsModeEnabled(LazyModes.SilentConfig, modes),
                    IsModeEnabled(LazyModes.DebugConfig, modes));

            if (!IsModeEnabled(LazyModes.SkipRun, modes))
                RunProducts(products, IsModeEnabled(LazyModes.DebugRun, modes));
        }

        /// <summary>
        /// Each product's processes are looked up by its run file name together with its run
        /// arguments.
        /// </summary>
        private static void KillProducts(ILazyProduct[] products)
        {
            RunInParallel(
                products
                .Select(product => new Action(() =>
                    KillProcess(product.RunFilename, product.RunArguments))));
        }

        private void CopyProducts(ILazyProduct[] products)
        {
            // When exactly two products have shortcut "ru" or "st", any "ru" product is removed
            // before copying; other combinations are copied unchanged.
            if (products.Count(x => x.Shortcut == "ru" || x.Shortcut == "st") == 2)
                products = products.Where(x => x.Shortcut != "ru").ToArray();

            RunInParallel(
                products
                .Select(product => new Action(() =>
                {
                    ConsoleManager.WriteLine(ConsoleColor.Yellow, "{0} is copying ...", product.Alias);
                    try
                    {
                        product.CopyToDrop();
                    }
                    catch (Exception ex)
                    {
                        // The error is printed here with the product alias before rethrowing, so
                        // the alias stays visible even though RunInParallel surfaces only one
                        // exception.
                        WriteProductError(product, ex);
                        throw;
                    }
                })));
        }

        /// <summary>
        /// Runs sequentially in array order, so the first failing product stops configuration of
        /// every product after it; the third Configure argument is always true.
        /// </summary>
        private void ConfigureProducts(ILazyProduct[] products, bool silent, bool debug)
        {
            foreach (var product in products)
            {
                ConsoleManager.WriteLine(ConsoleColor.Blue, product.Alias + " is configuring {0}...", silent ? "(silent) " : "");
                try
                {
                    product.Configure(silent, debug, true);
                }
                catch (Exception ex)
                {
                    WriteProductError(product, ex);
                    throw;
                }
            }
        }

        private static Process[] GetProcessesByName(string exeName, string args = null)
        {
            // Parallel kill and run tasks call this concurrently, and the lock makes their process
            // lookups happen one at a time.
            lock (typeof (LazyManager))
            {
                return ProcessHelper.GetProcessesByName(exeName, args);
            }
        }

        private void RunProducts(ILazyProduct[] products, bool debug)
        {
            RunInParallel(products
                .Select(product => new Action(() =>
                {
                    // A product that still has a matching process, for example one that survived
                    // the kill step, is reported as running and is not started a second time.
                    var proc = GetProcessesByName(product.RunFilename, product.RunArguments);

                    if (!proc.Any())
                    {
                        ConsoleManager.WriteLine(ConsoleColor.Green, product.Alias + " is starting ...");
                        try
                        {
                            product.Run(debug);
                        }
                        catch (Exception ex)
                        {
                            // The exception is not rethrown, so one product failing to start does
                            // not abort the others or Do.
                            WriteProductError(product, ex);
                        }
                    }

                    else
                        ConsoleManager.WriteLine(ConsoleColor.Green, product.Alias + " is runnning ...");
                })));
        }

        private void BuildPendingChanges(string catalogPath)
        {
            // The catalog path comes from the caller, while the solution root comes from the
            // injected build info.
            var args = new BuildPendingChangesArgs
            {
                SolutionRoot = m_BuildInfo.SolutionRoot,
                Catalog = catalogPath
            };

            ExecuteRunner<BuildPendingChangesRunner>(args);
        }

        private void CompileTestingSolution(string catalogPath)
        {
            // Testing.sln is compiled in Debug, whereas the library solution below uses Release.
            var args = new ParallelBuildArgs
                       {
                           Solution = System.IO.Path.Combine(m_BuildInfo.SolutionRoot, "Testing", "Testing.sln"),
                           SolutionRoot = m_BuildInfo.SolutionRoot,
                           Catalog = catalogPath,
                           BuildFlavor = BuildFlavor.Debug,
                       };

            ExecuteRunner<ParallelBuildRunner>(args);
        }

        private void CompileLibrariesSolution(string catalogPath)
        {
            var args = new ParallelBuildArgs
                       {
                           Solution = System.IO.Path.Combine(m_BuildInfo.SolutionRoot, "Build", "TSAPI.sln"),
                           SolutionRoot = m_BuildInfo.SolutionRoot,
                           Catalog = catalogPath,
                           BuildFlavor = BuildFlavor.Release,
                       };

            ExecuteRunner<ParallelBuildRunner>(args);
        }

        /// <summary>
        /// The args object itself is handed over as the IBuildInfo, so each args type used here has
        /// to implement it; RunManager picks the runner from T.
        /// </summary>
        private static void ExecuteRunner<T>(IBuildInfo buildInfoAndArgs)
        {
            var runner = RunManager.GetRunner(buildInfoAndArgs, typeof(T));
            runner.Execute();
        }

        /// <summary>
        /// A Win32Exception gets one retry after a 3-second pause; a second failure propagates and,
        /// through RunInParallel, ends Do.
        /// </summary>
        private static void KillProcess(string exeName, string args = null)
        {
            try
            {
                KillProcessInternal(exeName, args);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                System.Threading.Thread.Sleep(3000);    // Try again after 3 seconds delay
                KillProcessInternal(exeName, args);
            }
        }

        private static void KillProcessInternal(string exeName, string args = null)
        {
            var runningProcesses = GetProcessesByName(exeName, args);

            foreach (var process in runningProcesses)
            {
                try
                {
                    ConsoleManager.WriteLine(ConsoleColor.DarkRed, process.ProcessName + " is terminating");
                    process.Kill();
                    // Waiting for exit means later steps such as copying only begin after the
                    // process is actually gone.
                    process.WaitForExit();
                }
                catch (InvalidOperationException)
                {
                    // the process has exited meanwhile
                }
            }
        }

        private static void WriteError(Exception ex)
        {
            WriteError(ExceptionToString(ex));
        }

        private static void WriteError(string format, params string[] args)
        {
            ConsoleManager.WriteLine(ConsoleColor.Red, format, args);
        }

        private void WriteProductError(ILazyProduct product, Exception ex)
        {
            WriteProductError(product, ExceptionToString(ex));
        }

        /// <summary>
        /// The prefix and the message are written inside ConsoleManager.Lock, so they are kept
        /// together as one block.
        /// </summary>
        private void WriteProductError(ILazyProduct product, string format, params string[] args)
        {
            ConsoleManager.Lock(() =>
            {
                ConsoleManager.Write(ConsoleColor.Red, "{0} ERROR: ", product.Alias);
                ConsoleManager.WriteLine(format, args);
            });
        }

        private static string ExceptionToString(Exception ex)
        {
            // RaltaZaFailedException prints only its message; any other exception prints its full
            // ToString, including the stack trace.
            if (ex is RaltaZaFailedException)
                // Known build error
                return ex.Message;

            // Unknown error
            return ex.ToString();
        }

        /// <summary>
        /// LazyMode has no Equals override, so Contains compares references, and the array must
        /// hold the same static instances declared in LazyModes.
        /// </summary>
        private static bool IsModeEnabled(LazyMode mode, LazyMode[] modes)
        {
            return modes.Contains(mode);
        }

        /// <summary>
        /// Throws first exception found
        /// </summary>
        private static void RunInParallel(IEnumerable<Action> actions)
        {
            try
            {
                // At most 100 actions run at once.
                var options = new ParallelOptions { MaxDegreeOfParallelism = 100 };
                System.Threading.Tasks.Parallel.ForEach(actions, options, action => action.Invoke());
            }
            catch (AggregateException ex)
            {
                // Only the first collected inner exception is rethrown, and any others are
                // dropped.
                throw ex.InnerExceptions.First();
            } 
        }
    }
}
