/*
 * Wraps culture and header naming settings fluently. Each call stores its argument on the
 * configuration through a setter and returns this builder, so the settings can be given in any
 * order.
 */
using Priberex.ImportExport.Core.FluentInterface;

using System.Globalization;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ImportExportConfigurationWithName<T> : IImportExportConfigurationWithName<T>
    where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;

        public ImportExportConfigurationWithName(ImportExportConfiguration<T> configuration) => this.configuration = configuration;

        public IImportExportConfigurationWithName<T> DateTimeFormatInfo(DateTimeFormatInfo dateTimeFormatInfo)
        {
            configuration.SetDateTimeFormatInfo(dateTimeFormatInfo);
            return this;
        }

        public IImportExportConfigurationWithName<T> ColumnHeaderTextConvention(IColumnHeaderTextConvention convention)
        {
            configuration.SetColumnHeaderTextConvention(convention);
            return this;
        }

        /// <summary>
        /// The builder keeps no copy of the settings; calling a setter again simply passes the new
        /// object to the configuration.
        /// </summary>
        public IImportExportConfigurationWithName<T> ColumnHeaderTextResolver(IColumnHeaderTextResolver resolver)
        {
            configuration.SetColumnHeaderTextResolver(resolver);
            return this;
        }
    }
}
