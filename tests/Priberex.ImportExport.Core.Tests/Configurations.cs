/*
 * Declares the fluent configurations that the tests export and import with, one class per
 * scenario. They cover per-property formats, conditional styles and validations, and named
 * alternatives for the same type. Others cover a flattened collection, convention-based overrides,
 * a running computed column, header conventions and resolvers, and localized headers. Each
 * constructor only records settings through its base class, and the provider finds a configuration
 * by model type and name.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Priberex.ImportExport.Core.Tests;

public class EmployeeConfiguration : ImportExportConfiguration<Employee>
{
    public EmployeeConfiguration()
    {
        // HasDefaultName makes this the configuration used when no name is passed, whereas
        // EmployeeTemplateConfiguration is picked by the name "Template".
        HasDefaultName();
        GlobalOptions().SheetName("Staff");
        ExportOptions().FileName("staff").ApplyTextTransformationToHeader(TextTransformationType.Bold);
        // The header reads "Name" instead of the convention text. The Italic rule compares each
        // row with the first of all rows, so Ann's row is italic and Bob's is not.
        HasProperty(x => x.FirstName).WithValue(x => x.FirstName).ColumnHeaderText(h => "Name").WrapText(true).Width(140)
            .ApplyTextTransformation(TextTransformationType.Italic).When((x, all) => x == all.FirstOrDefault());
        // A LastName of "-" is written as an empty cell, which the import tests expect to read
        // back as null.
        HasProperty(x => x.LastName).WithValue(x => x.LastName).EmptyWhen(x => x.LastName == "-");
        // HasPropertyWithDefaultValue takes the value from the property itself, with no WithValue,
        // and the format string becomes the cell's data format.
        HasPropertyWithDefaultValue(x => x.HireDate).DateTimeFormat(f => "yyyy-MM-dd");
        // Each When or Always closes the style written before it. The font is red only above 5000,
        // and every Salary cell gets a yellow fill. On import, negative values are rejected with
        // the formatted message.
        HasProperty(x => x.Salary).WithValue(x => x.Salary).NumberFormat("0.00")
            .FontColor(Color.Red).When(x => x.Salary > 5000).CellColor(Color.Yellow).Always()
            .ValidateOnImport(x => x >= 0).WithMessage(x => $"Salary {x} is negative");
        // Builds an inline list validation from the enum values, with prompt and error texts and
        // the Warning error style.
        HasProperty(x => x.Department).WithValue(x => x.Department)
            .Validate().WithInputMessageTitle(() => "Department").WithInputMessage(() => "Pick one")
            .WithErrorTitle(() => "Wrong").WithErrorMessage(() => "Not a department").WithErrorStyle(ValidationErrorStyle.Warning)
            .FromList(() => Enum.GetValues<Department>());
        // The Team list comes from a validation values configuration passed at export time and is
        // written to a sheet named "Lists". An empty Team cell imports as "none".
        HasProperty(x => x.Team).WithValue(x => x.Team).Validate().FromListWithValidationValuesConfiguration("Lists")
            .DefaultValueOnImport("none");
        HasProperty(x => x.Active).WithValue(x => x.Active);
        // The nested path gives the header "Address City". Its import validation uses the default
        // message, which the import tests expect as "Errore di validazione".
        HasProperty(x => x.Address.City).WithValue(x => x.Address.City).ValidateOnImport(x => x != "Nowhere").WithDefaultMessage();
    }
}

/// <summary>
/// A second, named configuration of Employee: a template with blank rows, read from the second sheet.
/// </summary>
public class EmployeeTemplateConfiguration : ImportExportConfiguration<Employee>
{
    public EmployeeTemplateConfiguration()
    {
        HasName("Template");
        // Three empty rows follow the data on export, carrying styles and validations. Import
        // reads the sheet at index 1 and drops empty rows, which is why the import test places an
        // Orders sheet first.
        ExportOptions().AddEmptyRows(3);
        ImportOptions().SheetIndex(1).SkipEmptyRows();
        HasProperty(x => x.FirstName).WithValue(x => x.FirstName).CellColor(Color.Grey).Always();
        HasProperty(x => x.Department).WithValue(x => x.Department).Validate().FromList(() => new[] { Department.Sales });
    }
}

public class OrderConfiguration : ImportExportConfiguration<Order>
{
    public OrderConfiguration()
    {
        HasDefaultName();
        HasProperty(x => x.Id).WithValue(x => x.Id);
        // The collection's columns sit between Id and Customer. WithValues maps the whole line
        // sequence to one column, and And returns to the collection so the next property can be
        // added.
        HasCollection(x => x.Lines)
            .UseProperty(l => l.Product).WithValues(lines => lines.Select(l => l.Product)).ColumnHeaderText(h => "Item").And()
            .UseProperty(l => l.Qty).WithValues(lines => lines.Select(l => l.Qty));
        HasProperty(x => x.Customer).WithValue(x => x.Customer).Width(100);
    }
}

public class CustomerConfiguration : ConventionBasedImportExportConfiguration<Customer>
{
    public CustomerConfiguration()
    {
        // Starts from every property by convention, then drops Email and renames Name to
        // "Customer". Inside the Orders collection it drops Qty and renames Product to "Item".
        ExcludeProperty(x => x.Email);
        OverrideProperty(x => x.Name).ColumnHeaderText(h => "Customer");
        OverrideCollection(x => x.Orders).ExcludeProperty(l => l.Qty).OverrideProperty(l => l.Product).ColumnHeaderText(h => "Item");
    }
}

public class CustomerSummaryConfiguration : ConventionBasedImportExportConfiguration<Customer>
{
    public CustomerSummaryConfiguration()
    {
        HasName("Summary");
        // Without the Orders columns and with Address.City excluded by path, only Id, Name and
        // Email remain.
        ExcludeCollection();
        ExcludeProperty(x => x.Address.City);
    }
}

/// <summary>
/// An abstract configuration, which the provider passes over.
/// </summary>
public abstract class PaymentConfigurationBase : ImportExportConfiguration<Payment>
{
}

public class PaymentConfiguration : ImportExportConfiguration<Payment>
{
    public PaymentConfiguration()
    {
        HasDefaultName();
        HasProperty(x => x.Amount).WithValue(x => x.Amount);
        // The running value starts at 0, and each row adds its Amount before WithValue reads it,
        // so amounts 10, 20, 30 show 10, 30, 60. The font is red above 25, and the cell is bold
        // only where the total equals the sum of all amounts.
        HasComputedProperty(x => x.Balance).WithStartingComputedValue(0m).WillComputeValue((x, total) => total + x.Amount)
            .WithValue((x, total) => total)
            .FontColor(Color.Red).When((x, total) => total > 25)
            .ApplyTextTransformation(TextTransformationType.Bold).When((x, all, total) => total == all.Sum(p => p.Amount));
    }
}

public class MeetingConfiguration : ImportExportConfiguration<Meeting>
{
    public MeetingConfiguration()
    {
        // Dates use the dd.MM.yyyy short pattern, and headers pass through UpperCaseConvention,
        // giving TOPIC and STARTSAT.
        HasDefaultName()
            .DateTimeFormatInfo(new DateTimeFormatInfo { ShortDatePattern = "dd.MM.yyyy" })
            .ColumnHeaderTextConvention(new UpperCaseConvention());
        HasProperty(x => x.Topic).WithValue(x => x.Topic);
        HasProperty(x => x.StartsAt).WithValue(x => x.StartsAt);
    }
}

public class BracketedMeetingConfiguration : ImportExportConfiguration<Meeting>
{
    public BracketedMeetingConfiguration()
    {
        HasName("Bracketed").ColumnHeaderTextResolver(new BracketResolver());
        HasProperty(x => x.Topic).WithValue(x => x.Topic);
    }
}

public class UpperCaseConvention : IColumnHeaderTextConvention
{
    public string GetColumnHeaderText(string propertyName) => propertyName.ToUpperInvariant();
}

public class BracketResolver : IColumnHeaderTextResolver
{
    /// <summary>
    /// Takes the text from the convention alone, so the localization helper plays no part in the
    /// result.
    /// </summary>
    public string GetColumnHeaderText<T>(IPropertyConfiguration<T> singlePropertyConfiguration,
        IColumnHeaderTextConvention columnHeaderTextConvention, ILocalizationHelper localizationHelper)
        where T : class, new() =>
        $"[{columnHeaderTextConvention.GetColumnHeaderText(singlePropertyConfiguration.PropertyName)}]";
}

public class ContactConfiguration : ImportExportConfiguration<Contact>
{
    public ContactConfiguration()
    {
        HasDefaultName();
        // Header texts come from the resources of the class paired with this one by simple name;
        // the tests expect "Nome" and "Telefono".
        GlobalOptions().LocalizeColumnHeaders();
        HasProperty(x => x.Name).WithValue(x => x.Name);
        HasProperty(x => x.Phone).WithValue(x => x.Phone);
    }
}
