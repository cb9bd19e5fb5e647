/*
 * Wraps import settings fluently, forwarding each call to the configuration and returning itself.
 */
using Priberex.ImportExport.Core.FluentInterface;

namespace Priberex.ImportExport.Core.Internals
{
    public class ImportOptions<T> : IImportOptions<T>
    where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;

        public ImportOptions(ImportExportConfiguration<T> configuration) => this.configuration = configuration;

        public IImportOptions<T> SheetIndex(int index)
        {
            // The index is passed on with no check here.
            configuration.SetSheetIndex(index);
            return this;
        }

        /// <summary>
        /// The method takes no argument, so this builder cannot turn the setting back off.
        /// </summary>
        public IImportOptions<T> SkipEmptyRows()
        {
            configuration.SetSkipEmptyRows();
            return this;
        }
    }
}
