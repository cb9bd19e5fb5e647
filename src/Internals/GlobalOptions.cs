/*
 * Wraps settings shared by import and export fluently, forwarding each one to the configuration
 * and returning itself for chaining.
 */
using Priberex.ImportExport.Core.FluentInterface;

using System.Reflection;

namespace Priberex.ImportExport.Core.Internals
{
    public class GlobalOptions<T> : IGlobalOptions<T>
    where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;

        public GlobalOptions(ImportExportConfiguration<T> configuration) => this.configuration = configuration;

        public IGlobalOptions<T> SheetName(string sheetName)
        {
            configuration.SetSheetName(sheetName);
            return this;
        }

        public IGlobalOptions<T> LocalizeColumnHeaders()
        {
            // Passes the assembly of the code that called this method rather than this library's
            // own assembly; method inlining can affect which assembly GetCallingAssembly reports.
            configuration.LocalizeColumnHeaders(Assembly.GetCallingAssembly());
            return this;
        }
    }
}
