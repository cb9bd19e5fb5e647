/*
 * Selects the workbook file format, the legacy Xls or the Xlsx package.
 */
namespace Priberex.ImportExport.Core.Excel;

public enum ExcelFileFormat
{
    Xls,
    Xlsx
}
