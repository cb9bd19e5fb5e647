/*
 * Imports workbooks made by ExcelExport, some of them first edited through NPOI and saved again,
 * then checks the typed and DataTable results. The tests cover matching by header text, extra
 * columns, row numbers and the xls format. They also cover rows skipped for validation or
 * conversion errors, a named configuration on another sheet, configurations loaded from a folder
 * of assemblies, localized headers, and failures that come back as results.
 */
using System;
using System.IO;
using System.Linq;
using Priberex.ImportExport.Core.Excel;
using Priberex.ImportExport.Core.Implementations;
using Xunit;

namespace Priberex.ImportExport.Core.Tests;

public class ImportTests
{
    /// <summary>
    /// Writes an edited workbook back to bytes for the importer.
    /// </summary>
    private static byte[] Save(NPOI.SS.UserModel.IWorkbook workbook)
    {
        var stream = new MemoryStream();
        workbook.Write(stream);
        return stream.ToArray();
    }

    [Fact]
    public void Typed_import_converts_values_by_header_text()
    {
        var workbook = Spreadsheet.Open(Spreadsheet.Export().Export(ExportTests.Employees()).FileBinary);
        var sheet = workbook.GetSheet("Staff");
        // The header becomes " NAME ", so matching is expected to ignore case and surrounding
        // spaces.
        sheet.GetRow(0).GetCell(0).SetCellValue(" NAME ");
        // A header with no configured property is read into each item's ExtraColumns, keyed by the
        // header text.
        sheet.GetRow(0).CreateCell(8).SetCellValue("Note");
        sheet.GetRow(1).CreateCell(8).SetCellValue("first");

        var result = Spreadsheet.Import().Import<Employee>(Save(workbook));

        Assert.True(result.Success, result.FatalError?.ToString());
        var ann = result.ImportedItems.First();
        Assert.Equal(("Ann", "Lee", new DateTime(2020, 1, 31), 6000.5m, Department.Support, "Blue", true, "Rome"),
            (ann.Item.FirstName, ann.Item.LastName, ann.Item.HireDate, ann.Item.Salary, ann.Item.Department, ann.Item.Team, ann.Item.Active, ann.Item.Address.City));
        // RowNumber counts the header as row 1, so Ann, at row index 1, is row 2.
        Assert.Equal((2, "first"), (ann.RowNumber, ann.ExtraColumns["Note"]));
        var bob = result.ImportedItems.Last();
        // Bob's empty LastName reads as null, and his empty Team takes the "none" default.
        Assert.Equal((3, null, "none", Department.Sales), (bob.RowNumber, bob.Item.LastName, bob.Item.Team, bob.Item.Department));
    }

    [Fact]
    public void Xls_round_trip()
    {
        // The xls format is chosen on export and has to be given again on import.
        var exported = Spreadsheet.Export().Export(ExportTests.Employees(), format: ExcelFileFormat.Xls);

        var result = Spreadsheet.Import().Import<Employee>(exported.FileBinary, format: ExcelFileFormat.Xls);

        Assert.Equal("staff.xls", exported.FileName);
        Assert.Equal(new[] { "Ann", "Bob" }, result.ImportedItems.Select(i => i.Item.FirstName));
        Assert.Equal(new DateTime(2021, 6, 1), result.ImportedItems.Last().Item.HireDate);
    }

    [Fact]
    public void Rows_that_fail_validation_or_conversion_are_skipped_with_their_messages()
    {
        var employees = ExportTests.Employees();
        employees[0].Salary = -1;
        employees[1].Address.City = "Nowhere";
        // The first employee appears twice. The third data row's Salary is then overwritten with
        // text that cannot convert.
        var workbook = Spreadsheet.Open(Spreadsheet.Export().Export(employees.Append(employees[0])).FileBinary);
        workbook.GetSheet("Staff").GetRow(3).GetCell(3).SetCellValue("abc");

        var result = Spreadsheet.Import().Import<Employee>(Save(workbook));

        Assert.Empty(result.ImportedItems);
        // Every row fails, so nothing is imported, and each skipped row keeps its row number.
        Assert.Equal(new[] { 2, 3, 4 }, result.SkippedItems.Select(s => s.RowNumber));
        Assert.Equal(new[] { "Salary -1 is negative" }, result.SkippedItems.ElementAt(0).Messages);
        Assert.Equal(new[] { "Errore di validazione" }, result.SkippedItems.ElementAt(1).Messages);
        // A conversion failure names the column header, the cell text and the target type.
        Assert.Equal(new[] { "Column 'Salary': 'abc' is not a valid Decimal" }, result.SkippedItems.ElementAt(2).Messages);
        // A skipped row still carries the values read before it was rejected.
        Assert.Equal("Ann", result.SkippedItems.ElementAt(0).Item.FirstName);
    }

    [Fact]
    public void Named_configuration_reads_its_own_sheet_and_skips_empty_rows()
    {
        var export = Spreadsheet.Export();
        var first = export.Export(ExportTests.Orders());
        // Orders fills the first sheet, so the Template sheet is the second one, at index 1, where
        // the Template configuration reads.
        var both = export.Export(ExportTests.Employees().Take(1), "Template", previousExportResult: first);

        var result = Spreadsheet.Import().Import<Employee>(both.FileBinary, "Template");

        var ann = Assert.Single(result.ImportedItems);
        // The three empty template rows are skipped, which leaves Ann on row 2.
        Assert.Equal(("Ann", Department.Support, 2), (ann.Item.FirstName, ann.Item.Department, ann.RowNumber));
    }

    [Fact]
    public void Configurations_are_loaded_from_a_folder_of_assemblies()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // Copies the test assembly under another name, so the provider loads the configurations
        // from that folder.
        File.Copy(typeof(ImportTests).Assembly.Location, Path.Combine(folder, "Configurations.dll"));

        var provider = new ImportExportConfigurationsProvider();
        var configuration = provider.FindConfigurationFor<Employee>("Template", folder);

        Assert.Equal(nameof(EmployeeTemplateConfiguration), configuration.GetType().Name);
        // A null name finds the default-named configuration, and the abstract
        // PaymentConfigurationBase is passed over.
        Assert.Equal(nameof(PaymentConfiguration), provider.FindConfigurationFor<Payment>(null, folder).GetType().Name);
        // A name with no match still returns a configuration, and the same instance both times.
        Assert.Same(provider.FindConfigurationFor<Person>("Missing"), provider.FindConfigurationFor<Person>("Missing"));
    }

    [Fact]
    public void Localized_headers_are_written_and_read_back()
    {
        var contacts = new[] { new Contact { Name = "Ann", Phone = "555" } };
        var exported = Spreadsheet.Export().Export(contacts);

        var result = Spreadsheet.Import().Import<Contact>(exported.FileBinary);

        // The exported headers come from resources, and the import matches those same texts back
        // to Name and Phone.
        Assert.Equal("Nome", Spreadsheet.Open(exported.FileBinary).GetSheetAt(0).Text(0, 0));
        Assert.Equal("Telefono", Spreadsheet.Open(exported.FileBinary).GetSheetAt(0).Text(0, 1));
        Assert.Equal(("Ann", "555"), (result.ImportedItems.Single().Item.Name, result.ImportedItems.Single().Item.Phone));
    }

    [Fact]
    public void Failures_come_back_as_results()
    {
        var notAWorkbook = new byte[] { 1, 2, 3 };
        var export = Spreadsheet.Export();
        var first = export.Export(ExportTests.Employees());

        var typed = Spreadsheet.Import().Import<Employee>(notAWorkbook);
        var table = Spreadsheet.Import().ImportToDataTable(notAWorkbook, ExcelFileFormat.Xls);
        // Writes a second Staff sheet into the workbook of the first result.
        var sameSheetTwice = export.Export(ExportTests.Employees(), previousExportResult: first);

        // Failures are reported through Success together with FatalError or Error, and
        // ImportedItems is empty instead of null.
        Assert.False(typed.Success);
        Assert.NotNull(typed.FatalError);
        Assert.Empty(typed.ImportedItems);
        Assert.False(table.Success);
        Assert.NotNull(table.FatalError);
        Assert.False(sameSheetTwice.Success);
        Assert.NotNull(sameSheetTwice.Error);
    }
}
