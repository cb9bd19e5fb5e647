/*
 * Entry point for exporting typed items or a DataTable to an Excel file format. The typed Export
 * fills in empty exclusion and validation-value configurations when the caller passes none. It
 * then looks up the item type's configuration by name through the configurations provider and
 * hands everything to the Excel adapter. The two Create methods let callers build those
 * configurations, for example to call ValuesFor, without naming the concrete types. The DataTable
 * overload goes straight to the adapter with no configuration lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Priberex.ImportExport.Core.Adapters;
using Priberex.ImportExport.Core.Excel;
using Priberex.ImportExport.Core.Internals;

namespace Priberex.ImportExport.Core.Implementations
{
    public class ExcelExport : IExcelExport
    {
        private readonly IImportExportConfigurationsProvider configurationsProvider;
        private readonly IExcelAdapter excelAdapter;

        public ExcelExport(IImportExportConfigurationsProvider configurationsProvider, IExcelAdapter excelAdapter)
        {
            this.configurationsProvider = configurationsProvider;
            this.excelAdapter = excelAdapter;
        }

        /// <summary>
        /// The sheet name and previous export result are passed through to the adapter unchanged. A
        /// null configuration name lets the provider fall back to the item type's name.
        /// </summary>
        public ExportResult Export<T>(IEnumerable<T> data,
            string configurationName = null,
            IExcludedColumnsConfiguration<T> excludedColumnsConfiguration = null,
            IValidationValuesConfiguration<T> validationValuesConfiguration = null,
            ExcelFileFormat format = ExcelFileFormat.Xlsx,
            string sheetName = null,
            ExportResult previousExportResult = null)
            where T : class, new()
        {
            // A fresh, empty configuration means nothing is excluded. This keeps the adapter from
            // ever receiving null here.
            if (excludedColumnsConfiguration == null)
            {
                excludedColumnsConfiguration = CreateExcludedColumnsConfigurationFor<T>();
            }

            // An empty ValidationValuesConfiguration answers every property name with an empty
            // sequence. List validation therefore falls back to values the property configuration
            // supplies itself.
            if (validationValuesConfiguration == null)
            {
                validationValuesConfiguration = CreateValidationValuesConfigurationFor<T>();
            }

            var configuration = configurationsProvider.FindConfigurationFor<T>(configurationName);

            if (configuration == null)
            {
                // This is reached only if the provider returns null. The provider shown builds a
                // convention-based configuration when no named one is found.
                throw new Exception($"Configuration not found");
            }

            return excelAdapter.Export<T>(format, data, configuration, excludedColumnsConfiguration,
                validationValuesConfiguration, sheetName, previousExportResult);
        }

        public IExcludedColumnsConfiguration<T> CreateExcludedColumnsConfigurationFor<T>() where T : class
        {
            return new ExcludedColumnsConfiguration<T>();
        }

        public IValidationValuesConfiguration<T> CreateValidationValuesConfigurationFor<T>() where T : class
        {
            return new ValidationValuesConfiguration<T>();
        }

        /// <summary>
        /// This export bypasses the configurations provider, exclusions and validation values, and
        /// uses only the table's own columns.
        /// </summary>
        public ExportResult Export(DataTable table, string fileName, string sheetName = null,
            ExcelFileFormat format = ExcelFileFormat.Xlsx)
        {
            return excelAdapter.Export(table, fileName, sheetName, format);
        }
    }
}
