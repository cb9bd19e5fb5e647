/*
 * Checks the configuration that the provider builds for Person, which has no configuration class
 * of its own. The test covers the header texts, the exported values and a setter that writes
 * through the nested Address. The helper gives an exclusion set that excludes nothing, so every
 * call sees all columns.
 */
using System.Linq;
using Priberex.ImportExport.Core.Implementations;
using Xunit;

namespace Priberex.ImportExport.Core.Tests;

public class ConfigurationTests
{
    /// <summary>
    /// The ExcelExport is built with null provider and adapter because only its factory method is
    /// called here.
    /// </summary>
    private static IExcludedColumnsConfiguration<T> NoExclusions<T>() where T : class =>
        new ExcelExport(null, null).CreateExcludedColumnsConfigurationFor<T>();

    [Fact]
    public void Convention_configuration_gives_headers_values_and_nested_setters()
    {
        var configuration = new ImportExportConfigurationsProvider().FindConfigurationFor<Person>();
        var excluded = NoExclusions<Person>();
        var person = new Person { FirstName = "Ada", Age = 36, Address = new Address { City = "London" } };

        Assert.Equal(new[] { "First Name", "Age", "Birth Date", "Address City" }, configuration.GetColumnHeaderTexts(excluded));
        var values = configuration.GetValuesFor(person, new[] { person }, excluded, new ExcelExport(null, null).CreateValidationValuesConfigurationFor<Person>());
        // Each property yields a sequence of cells, and Single takes its one cell. BirthDate was
        // never set, so it exports as default(DateTime).
        Assert.Equal(new object[] { "Ada", 36, default(System.DateTime), "London" }, values.Select(v => v.Single().Value));

        // InitializeClass is expected to create the nested Address as well, since the compiled
        // setter writes City through it and the test never creates one.
        var imported = configuration.InitializeClass<Person>();
        var city = configuration.GetSettersFor(excluded).Single(s => s.ColumnHeaderText == "Address City");
        city.Setter.Compile()(imported, "Paris");
        Assert.Equal("Paris", imported.Address.City);
    }
}
