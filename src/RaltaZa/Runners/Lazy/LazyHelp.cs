/*
 * Prints the console help text for the lazy runner in fixed sections: usage, modes, products,
 * options and samples. Modes come from LazyModes.All, and products come from the two injected
 * factories, so new modes, products and multi-product shortcuts appear without editing this text.
 * The option and sample entries are written as literals.
 */
using System;
using System.Linq;

namespace RaltaZa.Runners.Lazy
{
    public class LazyHelp : ILazyHelp
    {
        private readonly RaltaZa.Runners.Lazy.Products.ILazyProductsFactory m_ProductsFactory;
        private readonly IMultiProductsShortcutFactory m_MultiProductsShortcutFactory;

        public LazyHelp(RaltaZa.Runners.Lazy.Products.ILazyProductsFactory productsFactory, IMultiProductsShortcutFactory multiProductsShortcutFactory)
        {
            m_ProductsFactory = productsFactory;
            m_MultiProductsShortcutFactory = multiProductsShortcutFactory;
        }

        public void DisplayHelp()
        {
            WriteInBox("Usage:");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("[modes]products[modes] [/option1=value] [/option2=value]...");
            ConsoleManager.WriteLine();
            WriteInBox("Modes:");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("Modes effect all the products in the arguments string,");
            ConsoleManager.WriteLine("they can be specified before or after the products.");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("Available modes are:");
            ConsoleManager.WriteLine();

            // Modes are listed in their declared order, not the longest-first order Parse uses to
            // match them.
            foreach (var mode in LazyModes.All)
                WriteOption(mode.Shortcut, mode.Description);

            ConsoleManager.WriteLine();
            WriteInBox("Products:");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("Each product has a 2 letters shortcut.");
            ConsoleManager.WriteLine("You can specify one or more shortcuts in the arguments string");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("Available products are:");
            ConsoleManager.WriteLine();

            // Single products are listed first, then the shared multi-product shortcuts, each
            // shortcut paired with a name.
            foreach (var product in m_ProductsFactory.GetAllProducts())
                WriteOption(product.Shortcut, product.Name);

            WriteSharedProducts();

            ConsoleManager.WriteLine();
            WriteInBox("Options:");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("Some products got extra options.");
            ConsoleManager.WriteLine("To specify an option, space it away from the products and use this syntax:");
            ConsoleManager.WriteLine("/option-name=value");
            ConsoleManager.WriteLine();
            ConsoleManager.WriteLine("Available options are:");
            ConsoleManager.WriteLine();

            // These entries describe the Db, Data and Root arguments of LazyArgs but are not
            // generated from them, so renaming an argument needs a matching edit here.
            WriteOption("db", "Database prefix for TorlatoServer");
            WriteOption("data", "Alternate Data folder for QsSetup");
            WriteOption("root", "Root folder for Monitor and Config Tool");

            ConsoleManager.WriteLine();
            WriteInBox("Samples:");
            ConsoleManager.WriteLine();

            // Sample strings are shortcuts joined with no separators, matching the two-character
            // slicing in LazyArgsManager.
            WriteOption("qs", "Compile pending changes, copy to drop and run TorlatoServer");
            WriteOption("qsrm", "Compile pending changes, copy to drop and run TorlatoServer Resource Manager");

            ConsoleManager.WriteLine();
        }

        private void WriteSharedProducts()
        {
            // Each dictionary entry prints its key followed by the member product names joined
            // with " + ". For example, members named A and B print as "A + B".
            foreach (var pair in m_MultiProductsShortcutFactory.GetDictionary())
                WriteOption(pair.Key, string.Join(" + ", pair.Value.Select(x => x.Name)));
        }

        /// <summary>
        /// Borders are four asterisks longer than the text, covering the two-space indent plus a
        /// matching margin. For example, "Modes:" (6 characters) gets 10-star lines.
        /// </summary>
        private static void WriteInBox(string text)
        {
            ConsoleManager.WriteLine(new string('*', text.Length + 4));
            ConsoleManager.WriteLine("  " + text);
            ConsoleManager.WriteLine(new string('*', text.Length + 4));
        }

        /// <summary>
        /// Prints the shortcut in green, then a tab and an arrow, then the description in white to
        /// end the line.
        /// </summary>
        private static void WriteOption(string option, string text)
        {
            ConsoleManager.Write(ConsoleColor.Green, option);
            ConsoleManager.Write("\t==> ");
            ConsoleManager.WriteLine(ConsoleColor.White, text);
        }
    }
}
