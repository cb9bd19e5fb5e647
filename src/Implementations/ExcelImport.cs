/*
 * Entry point for reading an Excel file either into typed items or into a DataTable. The typed
 * Import substitutes an empty exclusion configuration when none is given and finds the item type's
 * configuration through the provider. It then lets the Excel adapter parse the bytes with it. The
 * DataTable imports take bytes or a stream and go straight to the adapter without any
 * configuration.
 */
using System;
using System.IO;
using Priberex.ImportExport.Core.Adapters;
using Priberex.ImportExport.Core.Excel;
using Priberex.ImportExport.Core.Internals;

namespace Priberex.ImportExport.Core.Implementations
{
    public class ExcelImport : IExcelImport
    {
        private readonly IImportExportConfigurationsProvider configurationsProvider;
        private readonly IExcelAdapter excelAdapter;

        public ExcelImport(IImportExportConfigurationsProvider configurationsProvider, IExcelAdapter excelAdapter)
        {
            this.configurationsProvider = configurationsProvider;
            this.excelAdapter = excelAdapter;
        }

        /// <summary>
        /// When configurationName is null, the provider looks the configuration up under
        /// typeof(T).Name. It fails with a general Exception only if the provider returns null.
        /// </summary>
        public TypedImportResult<T> Import<T>(byte[] fileBinary, string configurationName = null,
            IExcludedColumnsConfiguration<T> excludedColumnsConfiguration = null, ExcelFileFormat format = ExcelFileFormat.Xlsx)
            where T : class, new()
        {
            if (excludedColumnsConfiguration == null)
            {
                excludedColumnsConfiguration = new ExcludedColumnsConfiguration<T>();
            }

            var configuration = configurationsProvider.FindConfigurationFor<T>(configurationName);

            if (configuration == null)
            {
                throw new Exception($"Configuration not found");
            }

            return excelAdapter.Import<T>(format, fileBinary, configuration, excludedColumnsConfiguration);
        }

        /// <summary>
        /// This import needs no configuration, so the column layout comes entirely from the file as
        /// the adapter reads it.
        /// </summary>
        public DataTableImportResult ImportToDataTable(byte[] fileBinary, ExcelFileFormat format = ExcelFileFormat.Xlsx)
        {
            return excelAdapter.ImportToDataTable(fileBinary, format);
        }
        
        public DataTableImportResult ImportToDataTable(Stream stream, ExcelFileFormat format = ExcelFileFormat.Xlsx)
        {
            return excelAdapter.ImportToDataTable(stream, format);
        }
    }
}
