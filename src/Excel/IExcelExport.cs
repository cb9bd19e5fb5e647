/*
 * Public export entry point: callers pass data plus an optional configuration name instead of a
 * configuration object, and the two Create methods hand out exclusion and validation-value
 * builders to fill in before Export.
 */
using System.Collections.Generic;

namespace Priberex.ImportExport.Core.Excel;

public interface IExcelExport
{
    /// <summary>
    /// Every parameter after data has a default, so Export(data) alone is a valid call; the format
    /// then defaults to Xlsx.
    /// </summary>
    ExportResult Export<T>(
        IEnumerable<T> data,
        string configurationName = null,
        IExcludedColumnsConfiguration<T> excludedColumnsConfiguration = null,
        IValidationValuesConfiguration<T> validationValuesConfiguration = null,
        ExcelFileFormat format = ExcelFileFormat.Xlsx,
        string sheetName = null,
        ExportResult previousExportResult = null)
        where T : class, new();
    IExcludedColumnsConfiguration<T> CreateExcludedColumnsConfigurationFor<T>() where T : class;
    IValidationValuesConfiguration<T> CreateValidationValuesConfigurationFor<T>() where T : class;
    ExportResult Export(System.Data.DataTable table, string fileName, string sheetName = null, ExcelFileFormat format = ExcelFileFormat.Xlsx);
}
