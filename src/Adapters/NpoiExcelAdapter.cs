/*
 * Writes typed records or a DataTable to an .xlsx or .xls workbook with NPOI, and reads them back.
 * The typed export takes header texts, cell values and column definitions from the record type's
 * configuration, lays each item out as a block of rows and appends blank template rows. It then
 * sets column widths and list validations. Every cell goes through WriteCell, which takes its
 * style from a per-export cache keyed on the look. The typed import matches header cells to the
 * configuration's setters by text, converts each cell with TryConvert, runs the setter's check and
 * sorts rows into imported and skipped items. Failures inside the try blocks come back as a failed
 * result that holds the exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Priberex.ImportExport.Core.Excel;

namespace Priberex.ImportExport.Core.Adapters;

/// <summary>
/// Spreadsheet backend on NPOI: XSSF for .xlsx, HSSF for .xls. Everything it writes or reads is
/// taken from the record type's configuration.
/// </summary>
public class NpoiExcelAdapter : IExcelAdapter
{
    /// <summary>
    /// When previousExportResult is given, its bytes are reopened and this type's sheet is added to
    /// that workbook, so several record types can share one file. The format must then be the one
    /// those bytes were written in, because OpenWorkbook picks the reader from it.
    /// </summary>
    public ExportResult Export<T>(ExcelFileFormat format, IEnumerable<T> data, IImportExportConfiguration<T> configuration,
        IExcludedColumnsConfiguration<T> excludedColumnsConfiguration, IValidationValuesConfiguration<T> validationValuesConfiguration, string sheetName = null,
        ExportResult previousExportResult = null)
        where T : class, new()
    {
        try
        {
            var workbook = previousExportResult == null
                ? CreateWorkbook(format)
                : OpenWorkbook(format, new MemoryStream(previousExportResult.FileBinary));
            // The sheet name falls back from the argument to the configuration's SheetName and
            // then to its ConfigurationName. A blank result lets NPOI choose its default sheet
            // name.
            var sheet = CreateSheet(workbook, sheetName ?? configuration.SheetName ?? configuration.ConfigurationName);
            // This style cache lives for one export only. GetStyle fills it so that cells with the
            // same format, colours, wrapping and text transformations reuse one ICellStyle.
            var styles = new Dictionary<string, ICellStyle>();

            // Header cells get a string-typed look that carries only the header text
            // transformations. Its NumberFormat is null, so headers never get a number or date
            // format.
            var headerLook = new PropertyDefinition(typeof(string))
            {
                TextTransformations = configuration.HeaderTextTransformations.Select(t => t.TextTransformationType)
            };
            var headerRow = sheet.CreateRow(0);
            var columnCount = 0;
            // Headers take columns from 0 in enumeration order, and the values below are written
            // by index, so both enumerations must list the columns in the same order.
            foreach (var columnHeaderText in configuration.GetColumnHeaderTexts(excludedColumnsConfiguration))
            {
                WriteCell(headerRow.CreateCell(columnCount++), columnHeaderText, headerLook, styles);
            }

            // Each item gives a block of rows as tall as its longest column, so a parent with three
            // collection elements fills three rows.
            var rowIndex = 1;
            // The data is materialised once because the whole list goes to GetValuesFor with each
            // item, for rules that look at the item and all items. Enumerating the data again
            // could also re-run a query.
            var items = data.ToList();
            foreach (var item in items)
            {
                var columns = configuration.GetValuesFor(item, items, excludedColumnsConfiguration, validationValuesConfiguration)
                    .Select(values => values.ToList()).ToList();
                // The height is the longest column, at least 1. Columns holding 1, 3 and 0 values
                // give 3 rows, and an item with no columns still takes one row with no cells.
                var height = Math.Max(1, columns.Select(values => values.Count).DefaultIfEmpty(0).Max());
                for (var i = 0; i < height; i++)
                {
                    var row = sheet.CreateRow(rowIndex + i);
                    for (var column = 0; column < columns.Count; column++)
                    {
                        // Shorter columns leave their lower cells uncreated, so those cells stay
                        // empty and unstyled.
                        if (i < columns[column].Count)
                        {
                            var propertyValue = columns[column][i];
                            WriteCell(row.CreateCell(column), propertyValue.Value, propertyValue, styles);
                        }
                    }
                }

                rowIndex += height;
            }

            // The blank template rows and the column settings come from the definitions, one per header.
            var definitions = configuration.GetDefinitionsFor(excludedColumnsConfiguration, validationValuesConfiguration).ToList();
            // lastRow is the last sheet row covered by blank rows. With three one-row items,
            // rowIndex is 4, so AddEmptyRows 10 gives rows 4 to 13. With 0 it equals the last data
            // row and the loop below runs no times.
            var lastRow = rowIndex + configuration.AddEmptyRows - 1;
            for (; rowIndex <= lastRow; rowIndex++)
            {
                var row = sheet.CreateRow(rowIndex);
                for (var column = 0; column < definitions.Count; column++)
                {
                    // Blank cells still get the column's style, so values typed in later show in
                    // the column's format.
                    WriteCell(row.CreateCell(column), null, definitions[column], styles);
                }
            }

            for (var column = 0; column < definitions.Count; column++)
            {
                var definition = definitions[column];
                if (definition.Width.HasValue)
                {
                    // The conversion treats Width as pixels at 7 per character, while NPOI counts
                    // in 1/256 of a character. For example, 70 gives 70*256/7 = 2560, which is ten
                    // characters.
                    sheet.SetColumnWidth(column, definition.Width.Value * 256 / 7);
                }
                else if (definition.AutoFit)
                {
                    // AutoSizeColumn measures the cells that exist, so it has to run after all
                    // data and blank rows are written.
                    sheet.AutoSizeColumn(column);
                }

                // The validation covers rows 1 to lastRow, so it needs at least one data or blank
                // row. A null or empty value list adds no validation.
                if (definition.ValidationType == ValidationType.List && lastRow >= 1 && definition.ListValidationValues?.Any() == true)
                {
                    AddListValidation(workbook, sheet, column, lastRow, definition);
                }
            }

            // A chained export keeps the first file's name. Otherwise the configured FileName, or
            // the configuration name, gets the format's extension, so "people" becomes
            // "people.xlsx".
            var fileName = previousExportResult?.FileName
                           ?? WithExtension(configuration.FileName ?? configuration.ConfigurationName, format);

            return new ExportResult(true, fileName, Write(workbook), null);
        }
        catch (Exception exception)
        {
            // The partly built workbook is dropped and only the exception is returned.
            return new ExportResult(false, null, null, exception);
        }
    }

    /// <summary>
    /// Row 0 is read as headers and every later row up to LastRowNum becomes its own item, so rows
    /// that an export filled from one item's collection come back as separate items.
    /// </summary>
    public TypedImportResult<T> Import<T>(ExcelFileFormat format, byte[] fileBinary, IImportExportConfiguration<T> configuration,
        IExcludedColumnsConfiguration<T> excludedColumnsConfiguration)
        where T : class, new()
    {
        try
        {
            var sheet = OpenWorkbook(format, new MemoryStream(fileBinary)).GetSheetAt(configuration.SheetIndex);
            var setters = configuration.GetSettersFor(excludedColumnsConfiguration).ToList();

            // Headers are matched to setters by their text; a header that no setter takes is kept as
            // an extra column.
            var matchedColumns = new Dictionary<int, (PropertySetter<T> Setter, Action<T, object> Assign, Func<object, bool> IsValid, Func<object, string> Message)>();
            var extraColumns = new Dictionary<int, string>();
            // A sheet with no row 0 matches no columns, so no property of any row's item gets
            // assigned.
            foreach (var cell in sheet.GetRow(0)?.Cells ?? new List<ICell>())
            {
                var headerText = GetText(cell).Trim();
                // Matching ignores case and outer spaces, so a header " full name " reaches the
                // setter for "Full Name". When two setters fit, the first one in the list wins.
                var setter = setters.FirstOrDefault(s => string.Equals(s.ColumnHeaderText.Trim(), headerText, StringComparison.OrdinalIgnoreCase));
                if (setter != null)
                {
                    matchedColumns[cell.ColumnIndex] = (setter, setter.Setter.Compile(), setter.ImportValidation?.Compile(), setter.ImportValidationMessage?.Compile());
                }
                else if (headerText.Length > 0)
                {
                    // Blank header cells are neither matched nor kept, so nothing in their column
                    // is read.
                    extraColumns[cell.ColumnIndex] = headerText;
                }
            }

            var importedItems = new List<ImportedItem<T>>();
            var skippedItems = new List<SkippedItem<T>>();

            // LastRowNum is the zero-based index of the last row, which is why the bound is
            // inclusive.
            for (var rowIndex = 1; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                var row = sheet.GetRow(rowIndex);
                // Row numbers come from rowIndex, not from a counter, so skipping empty rows
                // leaves the numbers of later rows unchanged. Without SkipEmptyRows, an empty row
                // becomes an item with nothing assigned.
                if (configuration.SkipEmptyRows && (row == null || row.Cells.All(IsBlank)))
                {
                    continue;
                }

                var item = configuration.InitializeClass<T>();
                var messages = new List<string>();
                foreach (var (column, (setter, assign, isValid, message)) in matchedColumns)
                {
                    var cell = row?.GetCell(column);
                    // A blank cell takes the setter's DefaultValueOnImport. Only a non-blank cell
                    // is converted, and a failed conversion records a message and skips this
                    // column's check and assignment.
                    object value = setter.DefaultValueOnImport;
                    if (!IsBlank(cell) && !TryConvert(cell, setter, out value))
                    {
                        messages.Add($"Column '{setter.ColumnHeaderText}': '{GetText(cell)}' is not a valid {setter.PropertyType.Name}");
                        continue;
                    }

                    // A blank cell with no default on import leaves the property as it is.
                    if (value == null)
                    {
                        continue;
                    }

                    // A failed check adds its message but still assigns the value, so the skipped
                    // item shows what was read. With no message expression, a null message is
                    // added, and the row is still skipped. For example, a birth date of 2099-01-01
                    // fails a date <= today check.
                    if (isValid?.Invoke(value) == false)
                    {
                        messages.Add(message?.Invoke(value));
                    }

                    assign(item, value);
                }

                // Row numbers as a person sees them: the headers on row 1, the first data row 2.
                if (messages.Any())
                {
                    // Any message, from conversion or from a check, moves the whole row to
                    // skipped, with its other columns already filled.
                    skippedItems.Add(new SkippedItem<T>(item, rowIndex + 1, messages));
                }
                else
                {
                    // Unmatched columns are passed on as text keyed by header, so their header
                    // texts must be distinct. A repeated header makes ToDictionary throw, and the
                    // whole import returns a failed result.
                    importedItems.Add(new ImportedItem<T>(item, rowIndex + 1,
                        extraColumns.ToDictionary(c => c.Value, c => GetText(row?.GetCell(c.Key)))));
                }
            }

            return new TypedImportResult<T>(true, null, importedItems, skippedItems);
        }
        catch (Exception exception)
        {
            // Rows already read are discarded; the failed result holds empty lists.
            return new TypedImportResult<T>(false, exception, Enumerable.Empty<ImportedItem<T>>(), Enumerable.Empty<SkippedItem<T>>());
        }
    }

    /// <summary>
    /// Writes the column names as headers and each DataRow as one sheet row, with no widths,
    /// validation or blank template rows.
    /// </summary>
    public ExportResult Export(DataTable table, string fileName, string sheetName = null, ExcelFileFormat format = ExcelFileFormat.Xlsx)
    {
        try
        {
            var workbook = CreateWorkbook(format);
            // An unnamed table leaves the name blank, so NPOI names the sheet.
            var sheet = CreateSheet(workbook, sheetName ?? table.TableName);
            var styles = new Dictionary<string, ICellStyle>();
            var headerRow = sheet.CreateRow(0);
            var headerLook = new PropertyDefinition(typeof(string));
            for (var column = 0; column < table.Columns.Count; column++)
            {
                WriteCell(headerRow.CreateCell(column), table.Columns[column].ColumnName, headerLook, styles);
            }

            for (var rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                var row = sheet.CreateRow(rowIndex + 1);
                for (var column = 0; column < table.Columns.Count; column++)
                {
                    // Date columns show in the current culture's short date pattern. A new look is
                    // built for every cell, but GetStyle keys on its content, so each column still
                    // reuses one cached style.
                    var look = new PropertyDefinition(table.Columns[column].DataType, DateTimeFormat: DateTimeFormatInfo.CurrentInfo.ShortDatePattern);
                    WriteCell(row.CreateCell(column), table.Rows[rowIndex][column], look, styles);
                }
            }

            return new ExportResult(true, WithExtension(fileName, format), Write(workbook), null);
        }
        catch (Exception exception)
        {
            return new ExportResult(false, null, null, exception);
        }
    }

    public DataTableImportResult ImportToDataTable(byte[] fileBinary, ExcelFileFormat format = ExcelFileFormat.Xlsx)
    {
        return ImportToDataTable(new MemoryStream(fileBinary), format);
    }

    /// <summary>
    /// Only the first sheet is read.
    /// </summary>
    public DataTableImportResult ImportToDataTable(Stream stream, ExcelFileFormat format = ExcelFileFormat.Xlsx)
    {
        try
        {
            var sheet = OpenWorkbook(format, stream).GetSheetAt(0);
            var table = new DataTable(sheet.SheetName);
            var headerRow = sheet.GetRow(0);
            // LastCellNum is one past the header row's last cell, so it equals the column count.
            // It is -1 for a row without cells, and a missing row gives 0, so either way the table
            // gets no columns.
            for (var column = 0; column < (headerRow?.LastCellNum ?? 0); column++)
            {
                // Columns are typed object so that text, numbers, dates and bools can share a
                // column. An empty header name gets DataTable's default column name, and a
                // repeated name makes Columns.Add throw.
                table.Columns.Add(GetText(headerRow.GetCell(column)), typeof(object));
            }

            // Every row index becomes a DataRow, even a missing row, which comes out as all
            // DBNull. Cells to the right of the last header are dropped.
            for (var rowIndex = 1; rowIndex <= sheet.LastRowNum; rowIndex++)
            {
                var row = sheet.GetRow(rowIndex);
                var dataRow = table.NewRow();
                for (var column = 0; column < table.Columns.Count; column++)
                {
                    dataRow[column] = GetValue(row?.GetCell(column)) ?? DBNull.Value;
                }

                table.Rows.Add(dataRow);
            }

            return new DataTableImportResult(true, null, table);
        }
        catch (Exception exception)
        {
            return new DataTableImportResult(false, exception, null);
        }
    }

    private static IWorkbook CreateWorkbook(ExcelFileFormat format)
    {
        // Any format other than Xls gets XSSF.
        return format == ExcelFileFormat.Xls ? new HSSFWorkbook() : new XSSFWorkbook();
    }

    private static IWorkbook OpenWorkbook(ExcelFileFormat format, Stream stream)
    {
        return format == ExcelFileFormat.Xls ? new HSSFWorkbook(stream) : new XSSFWorkbook(stream);
    }

    private static ISheet CreateSheet(IWorkbook workbook, string sheetName)
    {
        return string.IsNullOrWhiteSpace(sheetName) ? workbook.CreateSheet() : workbook.CreateSheet(sheetName);
    }

    private static byte[] Write(IWorkbook workbook)
    {
        using var stream = new MemoryStream();
        workbook.Write(stream);
        return stream.ToArray();
    }

    private static string WithExtension(string fileName, ExcelFileFormat format)
    {
        var extension = format == ExcelFileFormat.Xls ? ".xls" : ".xlsx";
        // The extension is added only when it is not already there, ignoring case, so
        // "People.XLSX" stays as it is.
        return fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase) ? fileName : fileName + extension;
    }

    /// <summary>
    /// Numbers go in as numbers, dates as dates, booleans as booleans, anything else as its text;
    /// null and DBNull leave the cell blank.
    /// </summary>
    private static void WriteCell(ICell cell, object value, PropertyDefinition look, Dictionary<string, ICellStyle> styles)
    {
        // Every number is stored as a double, because numeric cells hold doubles. Enums and Guids
        // fall to the default case and are written as text, which TryConvert parses back by name
        // or as a Guid.
        switch (value)
        {
            case null or DBNull:
                break;
            case DateTime dateTime:
                cell.SetCellValue(dateTime);
                break;
            case bool boolean:
                cell.SetCellValue(boolean);
                break;
            case sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal:
                cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                break;
            default:
                cell.SetCellValue(Convert.ToString(value, CultureInfo.CurrentCulture));
                break;
        }

        // The style is set even for null values, so empty template cells carry the column's
        // format.
        cell.CellStyle = GetStyle(cell.Sheet.Workbook, look, styles);
    }

    /// <summary>
    /// Cells that look alike share one style, so a large export stays within the format's style limit.
    /// </summary>
    private static ICellStyle GetStyle(IWorkbook workbook, PropertyDefinition look, Dictionary<string, ICellStyle> styles)
    {
        // Only DateTime columns use DateTimeFormat; every other type uses NumberFormat, and a null
        // format leaves NPOI's general format.
        var isDate = look.Type == typeof(DateTime) || look.Type == typeof(DateTime?);
        var dataFormat = isDate ? look.DateTimeFormat : look.NumberFormat;
        var transformations = look.TextTransformations.Distinct().ToList();
        // The key spells out every styled property. A column formatted dd.MM.yyyy, with no
        // colours, no wrapping and Bold, gives "dd.MM.yyyy|||False|Bold".
        var key = $"{dataFormat}|{look.FontColor}|{look.CellColor}|{look.WrapText}|{string.Join(",", transformations)}";
        if (styles.TryGetValue(key, out var style))
        {
            return style;
        }

        style = workbook.CreateCellStyle();
        if (dataFormat != null)
        {
            // GetFormat registers the format string in the workbook the first time it is seen and
            // returns its index afterwards.
            style.DataFormat = workbook.CreateDataFormat().GetFormat(dataFormat);
        }

        style.WrapText = look.WrapText;
        if (look.CellColor.HasValue)
        {
            style.FillForegroundColor = ToIndexedColor(look.CellColor.Value);
            style.FillPattern = FillPattern.SolidForeground;
        }

        // Each new style gets its own font, so the cache keeps the number of fonts as low as the
        // number of styles.
        var font = workbook.CreateFont();
        if (look.FontColor.HasValue)
        {
            font.Color = ToIndexedColor(look.FontColor.Value);
        }

        font.IsBold = transformations.Contains(TextTransformationType.Bold);
        font.IsItalic = transformations.Contains(TextTransformationType.Italic);
        font.IsStrikeout = transformations.Contains(TextTransformationType.Strikethrough);
        font.Underline = transformations.Contains(TextTransformationType.Underline) ? FontUnderlineType.Single : FontUnderlineType.None;
        // When both are listed, Subscript takes precedence over Superscript.
        font.TypeOffset = transformations.Contains(TextTransformationType.Subscript) ? FontSuperScript.Sub
            : transformations.Contains(TextTransformationType.Superscript) ? FontSuperScript.Super
            : FontSuperScript.None;
        style.SetFont(font);

        styles[key] = style;
        return style;
    }

    private static short ToIndexedColor(Color color)
    {
        // Black, and any value not listed here, maps to black.
        return color switch
        {
            Color.White => IndexedColors.White.Index,
            Color.Red => IndexedColors.Red.Index,
            Color.Green => IndexedColors.Green.Index,
            Color.Blue => IndexedColors.Blue.Index,
            Color.Yellow => IndexedColors.Yellow.Index,
            Color.Orange => IndexedColors.Orange.Index,
            Color.Grey => IndexedColors.Grey25Percent.Index,
            _ => IndexedColors.Black.Index
        };
    }

    /// <summary>
    /// Puts the column's data and blank rows under a list validation; with an external sheet name
    /// the values are written on that sheet and referred to from there, else they go inline.
    /// </summary>
    private static void AddListValidation(IWorkbook workbook, ISheet sheet, int column, int lastRow, PropertyDefinition definition)
    {
        // List values are written as text in the current culture, so numbers and dates appear as
        // that culture's strings.
        var values = definition.ListValidationValues.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)).ToArray();
        var helper = sheet.GetDataValidationHelper();
        IDataValidationConstraint constraint;
        var valuesSheetName = definition.ListValidationValuesExternalSheetName;
        if (valuesSheetName == null)
        {
            constraint = helper.CreateExplicitListConstraint(values);
        }
        else
        {
            // Each list takes the next free column of the values sheet, so several lists can share it.
            var valuesSheet = workbook.GetSheet(valuesSheetName) ?? workbook.CreateSheet(valuesSheetName);
            // LastCellNum is one past the last cell in row 0, or -1 when that row has no cells.
            // Math.Max turns -1 into 0, so the first list goes in column A and the next one in B.
            var valuesColumn = Math.Max((int)(valuesSheet.GetRow(0)?.LastCellNum ?? 0), 0);
            for (var i = 0; i < values.Length; i++)
            {
                (valuesSheet.GetRow(i) ?? valuesSheet.CreateRow(i)).CreateCell(valuesColumn).SetCellValue(values[i]);
            }

            var columnName = CellReference.ConvertNumToColString(valuesColumn);
            // For column index 1 with three values on a sheet named Lists, this gives
            // 'Lists'!$B$1:$B$3.
            constraint = helper.CreateFormulaListConstraint($"'{valuesSheetName}'!${columnName}$1:${columnName}${values.Length}");
        }

        // Rows 1 to lastRow cover the data and blank rows and leave the header row free.
        var validation = helper.CreateValidation(constraint, new CellRangeAddressList(1, lastRow, column, column));
        // Stop, the default, rejects any value outside the list; Warning and Information only
        // warn.
        validation.ErrorStyle = definition.ValidationErrorStyle switch
        {
            ValidationErrorStyle.Warning => ERRORSTYLE.WARNING,
            ValidationErrorStyle.Information => ERRORSTYLE.INFO,
            _ => ERRORSTYLE.STOP
        };
        if (definition.ValidationInputMessageTitle != null || definition.ValidationInputMessage != null)
        {
            validation.CreatePromptBox(definition.ValidationInputMessageTitle ?? string.Empty, definition.ValidationInputMessage ?? string.Empty);
            validation.ShowPromptBox = true;
        }

        if (definition.ValidationErrorTitle != null || definition.ValidationErrorMessage != null)
        {
            validation.CreateErrorBox(definition.ValidationErrorTitle ?? string.Empty, definition.ValidationErrorMessage ?? string.Empty);
        }

        // The error box is shown even when no custom title or text was given.
        validation.ShowErrorBox = true;
        sheet.AddValidationData(validation);
    }

    private static bool IsBlank(ICell cell)
    {
        // Whitespace-only text counts as blank, but a numeric, boolean or formula cell never does.
        return cell == null || cell.CellType == CellType.Blank
                            || (cell.CellType == CellType.String && string.IsNullOrWhiteSpace(cell.StringCellValue));
    }

    private static string GetText(ICell cell)
    {
        // Returns the text as the cell displays it, using the cell's number or date format and the
        // current culture.
        return cell == null ? string.Empty : new DataFormatter(CultureInfo.CurrentCulture).FormatCellValue(cell);
    }

    /// <summary>
    /// The cell as text, number, date or bool; null when blank.
    /// </summary>
    private static object GetValue(ICell cell)
    {
        if (IsBlank(cell))
        {
            return null;
        }

        // Numeric cells with a date format come back as DateTime. Formula and error cells fall
        // through to GetText.
        return cell.CellType switch
        {
            CellType.Numeric when DateUtil.IsCellDateFormatted(cell) => cell.DateCellValue,
            CellType.Numeric => cell.NumericCellValue,
            CellType.Boolean => cell.BooleanCellValue,
            _ => GetText(cell)
        };
    }

    /// <summary>
    /// Converts a cell to the setter's property type: the numeric types, DateTime (text parsed with
    /// the setter's format), bool, enums by name, Guid, string and their nullable forms.
    /// </summary>
    private static bool TryConvert<T>(ICell cell, PropertySetter<T> setter, out object value) where T : class, new()
    {
        // Nullable types convert to their underlying type, and the boxed result also fits the
        // nullable property.
        var type = Nullable.GetUnderlyingType(setter.PropertyType) ?? setter.PropertyType;
        var text = GetText(cell).Trim();
        try
        {
            // A numeric cell is read as a date whatever its format. Text is parsed with the
            // setter's exact DateTimeFormat, so "06.05.1990" matches "dd.MM.yyyy". A null format
            // throws ArgumentNullException, which is caught below as a failed conversion.
            value = type switch
            {
                _ when type == typeof(string) => text,
                _ when type == typeof(DateTime) => cell.CellType == CellType.Numeric
                    ? cell.DateCellValue
                    : DateTime.ParseExact(text, setter.DateTimeFormat, CultureInfo.CurrentCulture),
                _ when type == typeof(bool) => cell.CellType == CellType.Boolean ? cell.BooleanCellValue : bool.Parse(text),
                _ when type.IsEnum => Enum.Parse(type, text, true),
                _ when type == typeof(Guid) => Guid.Parse(text),
                _ => Convert.ChangeType(cell.CellType == CellType.Numeric ? cell.NumericCellValue : text, type, CultureInfo.CurrentCulture)
            };
            return true;
        }
        catch (Exception exception) when (exception is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            value = null;
            return false;
        }
    }
}
