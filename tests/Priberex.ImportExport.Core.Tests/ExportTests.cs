/*
 * Exports the sample models through ExcelExport and opens the returned bytes with NPOI to check
 * what was written. The tests cover header and data rows, cell types, styles, widths, data
 * validations, templates and flattened collections. They also cover convention-based columns, a
 * computed column, exclusions, several sheets in one workbook, header conventions and a DataTable
 * round trip. Employees and Orders are shared with the import tests, and Row reads a whole row as
 * the text Excel would display.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using Xunit;

namespace Priberex.ImportExport.Core.Tests;

public class ExportTests
{
    /// <summary>
    /// Ann meets every conditional rule of EmployeeConfiguration, with a salary above 5000 and the
    /// first row. Bob has LastName "-" and no Team, so the two rows together cover both sides of
    /// each rule.
    /// </summary>
    internal static Employee[] Employees() => new[]
    {
        new Employee { FirstName = "Ann", LastName = "Lee", HireDate = new DateTime(2020, 1, 31), Salary = 6000.5m, Department = Department.Support, Team = "Blue", Active = true, Address = new Address { City = "Rome" } },
        new Employee { FirstName = "Bob", LastName = "-", HireDate = new DateTime(2021, 6, 1), Salary = 1200m, Department = Department.Sales, Address = new Address { City = "Oslo" } }
    };

    /// <summary>
    /// The second order has no lines, so a parent row with empty collection cells gets checked.
    /// </summary>
    internal static Order[] Orders() => new[]
    {
        new Order { Id = 1, Customer = "Acme", Lines = new[] { new OrderLine { Product = "Nut", Qty = 5 }, new OrderLine { Product = "Bolt", Qty = 7 } } },
        new Order { Id = 2, Customer = "Zeta", Lines = Array.Empty<OrderLine>() }
    };

    /// <summary>
    /// Reads cells 0 to LastCellNum - 1, since LastCellNum is one past the last cell, and formats
    /// each one as it is displayed.
    /// </summary>
    private static string[] Row(ISheet sheet, int row) =>
        Enumerable.Range(0, sheet.GetRow(row).LastCellNum).Select(column => sheet.Text(row, column)).ToArray();

    [Fact]
    public void Typed_export_writes_headers_and_values_to_xlsx()
    {
        // No name is passed, so the default-named EmployeeConfiguration applies, giving the file
        // name staff.xlsx and the sheet Staff.
        var result = Spreadsheet.Export().Export(Employees());

        Assert.True(result.Success, result.Error?.ToString());
        Assert.Equal("staff.xlsx", result.FileName);
        var sheet = Spreadsheet.Open(result.FileBinary).GetSheet("Staff");
        Assert.Equal(new[] { "Name", "Last Name", "Hire Date", "Salary", "Department", "Team", "Active", "Address City" }, Row(sheet, 0));
        // Values come back as displayed text. The date shows in yyyy-MM-dd, 6000.5 shows in the
        // 0.00 format as 6000.50, and the boolean shows as TRUE.
        Assert.Equal(new[] { "Ann", "Lee", "2020-01-31", "6000.50", "Support", "Blue", "TRUE", "Rome" }, Row(sheet, 1));
        // Salary and Active must stay numeric and boolean cells, not text.
        Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(3).CellType);
        Assert.Equal(CellType.Boolean, sheet.GetRow(1).GetCell(6).CellType);
    }

    [Fact]
    public void Cells_take_their_colours_transformations_formats_and_widths()
    {
        var workbook = Spreadsheet.Open(Spreadsheet.Export().Export(Employees()).FileBinary);
        var sheet = workbook.GetSheet("Staff");
        ICellStyle Style(int row, int column) => sheet.GetRow(row).GetCell(column).CellStyle;

        // Row 0 is the header, made bold by ApplyTextTransformationToHeader; rows 1 and 2 are Ann
        // and Bob.
        Assert.True(Style(0, 0).GetFont(workbook).IsBold);
        Assert.True(Style(1, 0).GetFont(workbook).IsItalic);
        Assert.False(Style(2, 0).GetFont(workbook).IsItalic);
        Assert.True(Style(1, 0).WrapText);
        // A width of 140 is expected to be stored as 140 * 256 / 7 = 5120, in NPOI's units of
        // 1/256 of a character.
        Assert.Equal(140 * 256 / 7, sheet.GetColumnWidth(0));
        // Bob's "-" last name is left as a blank cell.
        Assert.Equal(CellType.Blank, sheet.GetRow(2).GetCell(1).CellType);
        Assert.Equal("yyyy-MM-dd", Style(1, 2).GetDataFormatString());
        Assert.Equal(IndexedColors.Red.Index, Style(1, 3).GetFont(workbook).Color);
        // Bob's salary of 1200 is not red, but the Always rule still gives it a solid yellow fill.
        Assert.NotEqual(IndexedColors.Red.Index, Style(2, 3).GetFont(workbook).Color);
        Assert.Equal(IndexedColors.Yellow.Index, Style(2, 3).FillForegroundColor);
        Assert.Equal(FillPattern.SolidForeground, Style(2, 3).FillPattern);
    }

    [Fact]
    public void List_validations_go_inline_or_on_the_values_sheet()
    {
        var export = Spreadsheet.Export();
        // ValuesFor supplies the Team list for this export only, and the list is written to the
        // Lists sheet instead of inline.
        var values = export.CreateValidationValuesConfigurationFor<Employee>().ValuesFor(x => x.Team, new[] { "Red", "Blue" });
        var workbook = Spreadsheet.Open(export.Export(Employees(), validationValuesConfiguration: values).FileBinary);

        var validations = workbook.GetSheet("Staff").GetDataValidations();
        // Validations are told apart by their first column: column 4 is Department and column 5 is
        // Team.
        var department = validations.Single(v => v.Regions.CellRangeAddresses[0].FirstColumn == 4);
        // The inline list holds the enum names in declaration order.
        Assert.Equal(new[] { "Sales", "Support" }, department.ValidationConstraint.ExplicitListValues);
        Assert.Equal(("Department", "Pick one", "Wrong", "Not a department"), (department.PromptBoxTitle, department.PromptBoxText, department.ErrorBoxTitle, department.ErrorBoxText));
        Assert.Equal(ERRORSTYLE.WARNING, department.ErrorStyle);
        // The range covers data rows 1 to 2, one per employee, and leaves out the header.
        Assert.Equal((1, 2), (department.Regions.CellRangeAddresses[0].FirstRow, department.Regions.CellRangeAddresses[0].LastRow));
        var team = validations.Single(v => v.Regions.CellRangeAddresses[0].FirstColumn == 5);
        // The Team rule points at column A of the Lists sheet, rows 1 to 2 for the two values.
        // Blue, the second value, is at row index 1.
        Assert.Equal("'Lists'!$A$1:$A$2", team.ValidationConstraint.Formula1);
        Assert.Equal("Blue", workbook.GetSheet("Lists").Text(1, 0));
    }

    [Fact]
    public void Empty_rows_make_a_formatted_and_validated_template()
    {
        // With no items, the template's three empty rows take rows 1 to 3 after the header, so
        // LastRowNum is 3.
        var workbook = Spreadsheet.Open(Spreadsheet.Export().Export(Array.Empty<Employee>(), "Template").FileBinary);

        var sheet = workbook.GetSheet("Template");
        Assert.Equal(3, sheet.LastRowNum);
        // Color.Grey is expected as the 25 percent grey index, and it reaches the empty rows too.
        Assert.Equal(IndexedColors.Grey25Percent.Index, sheet.GetRow(3).GetCell(0).CellStyle.FillForegroundColor);
        var range = sheet.GetDataValidations().Single().Regions.CellRangeAddresses[0];
        // The single list validation sits on column 1, Department, across the three empty rows.
        Assert.Equal((1, 3, 1), (range.FirstRow, range.LastRow, range.FirstColumn));
    }

    [Fact]
    public void A_collection_gives_one_row_per_element_with_the_parent_repeated()
    {
        var sheet = Spreadsheet.Open(Spreadsheet.Export().Export(Orders()).FileBinary).GetSheetAt(0);

        Assert.Equal(new[] { "Id", "Item", "Qty", "Customer" }, Row(sheet, 0));
        // Order 1 repeats Id and Customer on each of its two lines. Order 2, which has no lines,
        // still gets one row with empty collection cells.
        Assert.Equal(new[] { "1", "Nut", "5", "Acme" }, Row(sheet, 1));
        Assert.Equal(new[] { "1", "Bolt", "7", "Acme" }, Row(sheet, 2));
        Assert.Equal(new[] { "2", "", "", "Zeta" }, Row(sheet, 3));
    }

    [Fact]
    public void Convention_configurations_export_every_property_and_apply_overrides()
    {
        var export = Spreadsheet.Export();
        var customers = new[] { new Customer { Id = 7, Name = "Acme", Email = "a@acme", Address = new Address { City = "Bern" }, Orders = new[] { new OrderLine { Product = "Nut", Qty = 1 } } } };

        // Person has no configuration class, so every property becomes a column with a spaced
        // header, and the nested Address gives "Address City".
        var person = Spreadsheet.Open(export.Export(new[] { new Person { FirstName = "Ann", Age = 3, Address = new Address { City = "Rome" } } }).FileBinary).GetSheetAt(0);
        Assert.Equal(new[] { "First Name", "Age", "Birth Date", "Address City" }, Row(person, 0));
        Assert.Equal("Rome", person.Text(1, 3));
        var customer = Spreadsheet.Open(export.Export(customers).FileBinary).GetSheetAt(0);
        // Email is excluded and Qty is dropped inside the collection, and the collection's column
        // follows the scalar ones.
        Assert.Equal(new[] { "Id", "Customer", "Address City", "Item" }, Row(customer, 0));
        Assert.Equal(new[] { "7", "Acme", "Bern", "Nut" }, Row(customer, 1));
        var summary = Spreadsheet.Open(export.Export(customers, "Summary").FileBinary).GetSheetAt(0);
        // The Summary configuration excludes the collection and Address.City, so Email stays in.
        Assert.Equal(new[] { "Id", "Name", "Email" }, Row(summary, 0));
    }

    [Fact]
    public void A_convention_configuration_takes_a_List_collection_as_rows()
    {
        var invoices = new[] { new Invoice { Id = 4, Lines = new() { new OrderLine { Product = "Nut", Qty = 2 }, new OrderLine { Product = "Cog", Qty = 3 } } } };

        var sheet = Spreadsheet.Open(Spreadsheet.Export().Export(invoices).FileBinary).GetSheetAt(0);

        // A List collection becomes rows just as an IEnumerable does, and row 2 holds the second
        // line.
        Assert.Equal(new[] { "Id", "Product", "Qty" }, Row(sheet, 0));
        Assert.Equal(new[] { "4", "Cog", "3" }, Row(sheet, 2));
    }

    [Fact]
    public void A_convention_configuration_takes_an_array_as_rows_and_leaves_out_cycles_and_value_lists()
    {
        var branches = new[] { new Branch { Name = "North", Codes = new[] { 1 }, Office = new Office { City = "Oslo", Phones = new() { "555" } }, Lines = new[] { new OrderLine { Product = "Nut", Qty = 2 } } } };

        var sheet = Spreadsheet.Open(Spreadsheet.Export().Export(branches).FileBinary).GetSheetAt(0);

        // Codes, an int array, and Parent, the class's own type, give no columns. Office.Phones, a
        // string list, and Office.Branch, a reference back, give none either. Office.City and the
        // Lines array do give columns.
        Assert.Equal(new[] { "Name", "Office City", "Product", "Qty" }, Row(sheet, 0));
        Assert.Equal(new[] { "North", "Oslo", "Nut", "2" }, Row(sheet, 1));
    }

    [Fact]
    public void A_computed_column_carries_its_running_value_from_row_to_row()
    {
        var payments = new[] { 10m, 20m, 30m }.Select(amount => new Payment { Amount = amount }).ToArray();
        var export = Spreadsheet.Export();
        // A first export of the same items on the same exporter comes before the checked one, so
        // the running total is expected to start again at 0.
        export.Export(payments);

        var workbook = Spreadsheet.Open(export.Export(payments).FileBinary);

        var sheet = workbook.GetSheetAt(0);
        Assert.Equal(new[] { "10", "30", "60" }, new[] { 1, 2, 3 }.Select(row => sheet.Text(row, 1)));
        var fonts = new[] { 1, 2, 3 }.Select(row => sheet.GetRow(row).GetCell(1).CellStyle.GetFont(workbook)).ToList();
        // The totals are 10, 30 and 60. Red applies above 25, to rows 2 and 3. Bold applies only
        // where the total equals the sum of all amounts, 60.
        Assert.Equal(new[] { false, true, true }, fonts.Select(f => f.Color == IndexedColors.Red.Index));
        Assert.Equal(new[] { false, false, true }, fonts.Select(f => f.IsBold));
    }

    [Fact]
    public void Excluded_columns_and_collection_columns_are_left_out()
    {
        var export = Spreadsheet.Export();
        // Excludes Id and, inside Lines, Product; EndCollectionExclusion returns to the Order
        // level.
        var excluded = export.CreateExcludedColumnsConfigurationFor<Order>().Exclude(x => x.Id)
            .ForCollection(x => x.Lines).ExcludeProperty(l => l.Product).EndCollectionExclusion();

        var sheet = Spreadsheet.Open(export.Export(Orders(), excludedColumnsConfiguration: excluded).FileBinary).GetSheetAt(0);

        Assert.Equal(new[] { "Qty", "Customer" }, Row(sheet, 0));
        // Row 2 is order 1's second line, Bolt, with only Qty and Customer left.
        Assert.Equal(new[] { "7", "Acme" }, Row(sheet, 2));
        // Customer moves to column 1 and keeps its configured width of 100.
        Assert.Equal(100 * 256 / 7, sheet.GetColumnWidth(1));
        // An excluded column is not read on import, so Salary keeps its default of 0 even though
        // the file holds 6000.50.
        var withoutSalary = Spreadsheet.Import().Import<Employee>(export.Export(Employees()).FileBinary,
            excludedColumnsConfiguration: export.CreateExcludedColumnsConfigurationFor<Employee>().Exclude(x => x.Salary));
        Assert.Equal(("Ann", 0m), (withoutSalary.ImportedItems.First().Item.FirstName, withoutSalary.ImportedItems.First().Item.Salary));
    }

    [Fact]
    public void Several_record_types_share_one_workbook()
    {
        var export = Spreadsheet.Export();
        var first = export.Export(Employees());

        // Passing the first result adds an Orders sheet to its workbook, and the file name stays
        // that of the first export.
        var result = export.Export(Orders(), sheetName: "Orders", previousExportResult: first);

        Assert.Equal("staff.xlsx", result.FileName);
        var workbook = Spreadsheet.Open(result.FileBinary);
        Assert.Equal("Ann", workbook.GetSheet("Staff").Text(1, 0));
        Assert.Equal("Nut", workbook.GetSheet("Orders").Text(1, 1));
    }

    [Fact]
    public void Header_convention_resolver_and_date_format_info_are_used()
    {
        var export = Spreadsheet.Export();
        var meetings = new[] { new Meeting { Topic = "Plan", StartsAt = new DateTime(2026, 3, 4) } };

        var sheet = Spreadsheet.Open(export.Export(meetings).FileBinary).GetSheetAt(0);
        var bracketed = Spreadsheet.Open(export.Export(meetings, "Bracketed").FileBinary).GetSheetAt(0);

        Assert.Equal(new[] { "TOPIC", "STARTSAT" }, Row(sheet, 0));
        // StartsAt is shown with the configuration's dd.MM.yyyy pattern.
        Assert.Equal("04.03.2026", sheet.Text(1, 1));
        Assert.Equal("[Topic]", bracketed.Text(0, 0));
    }

    [Fact]
    public void DataTable_round_trip_through_xlsx()
    {
        var table = new DataTable("People");
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Age", typeof(int));
        table.Columns.Add("Born", typeof(DateTime));
        table.Columns.Add("Member", typeof(bool));
        table.Rows.Add("Ann", 36, new DateTime(1990, 5, 6), true);
        table.Rows.Add("Bob", DBNull.Value, DBNull.Value, false);

        // A DataTable export needs no configuration. The second argument names the file, and the
        // table's own name becomes the sheet name.
        var result = Spreadsheet.Export().Export(table, "people");
        var imported = Spreadsheet.Import().ImportToDataTable(new MemoryStream(result.FileBinary));

        Assert.Equal(("people.xlsx", "People"), (result.FileName, Spreadsheet.Open(result.FileBinary).GetSheetName(0)));
        Assert.True(imported.Success, imported.FatalError?.ToString());
        Assert.Equal(new[] { "Name", "Age", "Born", "Member" }, imported.ImportedTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        // Numbers read back as double, so the int 36 returns as 36d. The date and the boolean keep
        // their types.
        Assert.Equal(new object[] { "Ann", 36d, new DateTime(1990, 5, 6), true }, imported.ImportedTable.Rows[0].ItemArray);
        // DBNull values go out as empty cells and come back as DBNull.
        Assert.Equal(new object[] { "Bob", DBNull.Value, DBNull.Value, false }, imported.ImportedTable.Rows[1].ItemArray);
    }
}
