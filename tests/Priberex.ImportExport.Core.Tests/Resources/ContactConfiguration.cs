namespace Priberex.ImportExport.Core.Tests.Resources;

/// <summary>
/// The resource class of ContactConfiguration.resx: LocalizationHelper pairs it by its simple name
/// with the configuration class, and reads the header texts from its resources.
/// </summary>
public class ContactConfiguration
{
}
