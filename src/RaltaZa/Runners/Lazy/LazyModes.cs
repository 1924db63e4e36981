/*
 * Declares every lazy-session mode as a public static LazyMode field with its shortcut and help
 * text, and All gathers them by reflection. Because All is a property rather than a field, it
 * never includes itself, so adding a public static LazyMode field is enough for it to show up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RaltaZa.Runners.Lazy
{
    public static class LazyModes
    {
        public static LazyMode[] All
        {
            get
            {
                // Each call builds a new array, but the elements are the same static instances, so
                // reference comparisons against these fields still match; the order is whatever
                // reflection returns.
                var list = new List<LazyMode>();

                foreach (var fieldInfo in typeof(LazyModes).GetFields(BindingFlags.Static | BindingFlags.Public))
                {
                    var mode = (LazyMode) fieldInfo.GetValue(null);
                    list.Add(mode);
                }

                return list.ToArray();
            }
        }

        public static LazyMode Help = new LazyMode("?", "Disaply help");
        public static LazyMode Config = new LazyMode("@", "Run products configuration");
        public static LazyMode SilentConfig = new LazyMode("@@", "Run products configuration silently");
        public static LazyMode SkipCopy = new LazyMode("-", "Do not copy the products");
        public static LazyMode SkipRun = new LazyMode("=", "Do not run the products");
        public static LazyMode SkipBuildPendingChanges = new LazyMode("/", "Do not compile pending changes");
        public static LazyMode CompileTesting = new LazyMode("++", "Compile Testing.sln");
        public static LazyMode CompileLibraries = new LazyMode("lib", "Compile Library");
        public static LazyMode DebugRun = new LazyMode(";", "Debug Run");
        public static LazyMode DebugConfig = new LazyMode("~", "Debug Config Wizard");
    }
}
