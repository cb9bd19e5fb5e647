/*
 * Builds the exporter and the importer as a caller would, each with a new configuration provider
 * and NPOI adapter. It also opens and reads the written bytes through NPOI for the tests' checks.
 */
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Priberex.ImportExport.Core.Adapters;
using Priberex.ImportExport.Core.Implementations;

namespace Priberex.ImportExport.Core.Tests;

/// <summary>
/// The composition a caller makes, and NPOI to look at the bytes it writes.
/// </summary>
internal static class Spreadsheet
{
    public static ExcelExport Export() => new(new ImportExportConfigurationsProvider(), new NpoiExcelAdapter());

    public static ExcelImport Import() => new(new ImportExportConfigurationsProvider(), new NpoiExcelAdapter());

    /// <summary>
    /// xls bytes need HSSF and xlsx bytes need XSSF; xlsx is the default.
    /// </summary>
    public static IWorkbook Open(byte[] bytes, bool xls = false) =>
        xls ? new HSSFWorkbook(new MemoryStream(bytes)) : new XSSFWorkbook(new MemoryStream(bytes));

    /// <summary>
    /// Formats the cell as Excel displays it, and a missing row yields a null cell for the
    /// formatter.
    /// </summary>
    public static string Text(this ISheet sheet, int row, int column) =>
        new DataFormatter().FormatCellValue(sheet.GetRow(row)?.GetCell(column));
}
