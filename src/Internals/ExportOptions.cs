/*
 * Wraps export settings fluently. Each call forwards its argument to the shared import/export
 * configuration and returns this wrapper, so calls can be chained.
 */
using Priberex.ImportExport.Core.FluentInterface;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ExportOptions<T> : IExportOptions<T>
    where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;

        public ExportOptions(ImportExportConfiguration<T> configuration) => this.configuration = configuration;

        public IExportOptions<T> FileName(string fileName)
        {
            configuration.SetFileName(fileName);
            return this;
        }

        public IExportOptions<T> ApplyTextTransformationToHeader(TextTransformationType textTransformationType)
        {
            configuration.AddHeaderTextTransformation(textTransformationType);
            return this;
        }

        public IExportOptions<T> AddEmptyRows(int numberOfRows)
        {
            // The count is forwarded as given, with no check here for zero or negative values.
            configuration.AddEmptyRows(numberOfRows);
            return this;
        }
    }
}
