/*
 * Declares the format-specific Excel backend: typed export and import driven by an
 * IImportExportConfiguration<T>, plus DataTable export and import from a byte array or a stream.
 */
using System.Collections.Generic;
using System.IO;
using Priberex.ImportExport.Core.Excel;

namespace Priberex.ImportExport.Core.Adapters;

public interface IExcelAdapter
{
    /// <summary>
    /// Every argument except sheetName and previousExportResult is required here, unlike
    /// IExcelExport.Export, which takes a configuration name instead of a configuration object.
    /// </summary>
    ExportResult Export<T>(ExcelFileFormat format, IEnumerable<T> data, IImportExportConfiguration<T> configuration,
        IExcludedColumnsConfiguration<T> excludedColumnsConfiguration, IValidationValuesConfiguration<T> validationValuesConfiguration, string sheetName = null,
        ExportResult previousExportResult = null)
        where T : class, new();
    TypedImportResult<T> Import<T>(ExcelFileFormat format, byte[] fileBinary, IImportExportConfiguration<T> configuration,
        IExcludedColumnsConfiguration<T> excludedColumnsConfiguration)
        where T : class, new();
    ExportResult Export(System.Data.DataTable table, string fileName, string sheetName = null, ExcelFileFormat format = ExcelFileFormat.Xlsx);
    DataTableImportResult ImportToDataTable(byte[] fileBinary, ExcelFileFormat format = ExcelFileFormat.Xlsx);
    DataTableImportResult ImportToDataTable(Stream stream, ExcelFileFormat format = ExcelFileFormat.Xlsx);
}
