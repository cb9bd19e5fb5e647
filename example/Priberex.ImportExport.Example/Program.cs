/*
 * Builds an export and an import service that share one configuration provider and the NPOI
 * adapter. It writes three sample Person records to a spreadsheet file, reads that file back, and
 * prints every imported row and every skipped row with its messages. PersonConfiguration declares
 * the columns, their header texts and the rules checked on import. Main returns 1 when the export
 * or the import fails as a whole, and 0 otherwise.
 */
using System;
using System.IO;
using Priberex.ImportExport.Core;
using Priberex.ImportExport.Core.Adapters;
using Priberex.ImportExport.Core.Excel;
using Priberex.ImportExport.Core.Implementations;

namespace Priberex.ImportExport.Example;

public class Address
{
    public string City { get; set; }
}

public class Person
{
    public string Name { get; set; }
    public DateTime BirthDate { get; set; }
    public string Department { get; set; }
    public Address Address { get; set; }
}

public class PersonConfiguration : ImportExportConfiguration<Person>
{
    public PersonConfiguration()
    {
        HasDefaultName();
        ExportOptions().FileName("people");
        // The import finds this column by the header text "Full Name", ignoring case and outer
        // spaces, so a change here affects both directions.
        HasProperty(x => x.Name).WithValue(x => x.Name).ColumnHeaderText(h => "Full Name");
        // The third record's birth date, 2099-01-01, fails this check on import, so that row is
        // reported as skipped with this message instead of imported.
        HasProperty(x => x.BirthDate).WithValue(x => x.BirthDate)
            .ValidateOnImport(date => date <= DateTime.Today).WithMessage(date => $"Birth date {date:d} is in the future");
        HasProperty(x => x.Department).WithValue(x => x.Department)
            .Validate().WithErrorMessage(() => "Pick a department from the list").FromList(() => new[] { "Sales", "Support", "Finance" });
        HasProperty(x => x.Address.City).WithValue(x => x.Address.City);
    }
}

public static class Program
{
    public static int Main()
    {
        var provider = new ImportExportConfigurationsProvider();
        var adapter = new NpoiExcelAdapter();
        IExcelExport export = new ExcelExport(provider, adapter);
        IExcelImport import = new ExcelImport(provider, adapter);

        var people = new[]
        {
            new Person { Name = "Ann Lee", BirthDate = new DateTime(1990, 5, 6), Department = "Sales", Address = new Address { City = "Rome" } },
            new Person { Name = "Bob Stone", BirthDate = new DateTime(1985, 11, 23), Department = "Support", Address = new Address { City = "Oslo" } },
            new Person { Name = "Typo Record", BirthDate = new DateTime(2099, 1, 1), Department = "Finance", Address = new Address { City = "Bern" } }
        };

        var exported = export.Export(people);
        if (!exported.Success)
        {
            Console.WriteLine(exported.Error);
            return 1;
        }

        // The file name is relative, so the file lands in the current working directory, and the
        // import below reads that same file back.
        File.WriteAllBytes(exported.FileName, exported.FileBinary);
        Console.WriteLine($"Wrote {exported.FileName}");

        // A row that fails conversion or a check does not fail the import; it is listed in
        // SkippedItems while the others go to ImportedItems.
        var imported = import.Import<Person>(File.ReadAllBytes(exported.FileName));
        if (!imported.Success)
        {
            Console.WriteLine(imported.FatalError);
            return 1;
        }

        foreach (var item in imported.ImportedItems)
        {
            Console.WriteLine($"Row {item.RowNumber}: {item.Item.Name}, {item.Item.BirthDate:d}, {item.Item.Department}, {item.Item.Address.City}");
        }

        // Messages are joined with "; " because one row can fail several columns at once.
        foreach (var skipped in imported.SkippedItems)
        {
            Console.WriteLine($"Row {skipped.RowNumber} skipped: {string.Join("; ", skipped.Messages)}");
        }

        return 0;
    }
}
