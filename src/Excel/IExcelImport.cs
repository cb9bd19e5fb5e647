/*
 * Import counterpart to IExcelExport: typed import looked up by configuration name, and untyped
 * import into a DataTable from bytes or a stream, Xlsx by default.
 */
using System.IO;

namespace Priberex.ImportExport.Core.Excel;

public interface IExcelImport
{
    TypedImportResult<T> Import<T>(byte[] fileBinary, string configurationName = null, IExcludedColumnsConfiguration<T> excludedColumnsConfiguration = null, ExcelFileFormat format = ExcelFileFormat.Xlsx) where T : class, new();

    DataTableImportResult ImportToDataTable(byte[] fileBinary, ExcelFileFormat format = ExcelFileFormat.Xlsx);
    DataTableImportResult ImportToDataTable(Stream stream, ExcelFileFormat format = ExcelFileFormat.Xlsx);
}
