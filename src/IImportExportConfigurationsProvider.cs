/*
 * Looks up the configuration for T, optionally by name and by a path to configuration files.
 */
namespace Priberex.ImportExport.Core;

public interface IImportExportConfigurationsProvider
{
    IImportExportConfiguration<T> FindConfigurationFor<T>(string configurationName = null, string configurationFilesPath = null)
        where T : class, new();
}
