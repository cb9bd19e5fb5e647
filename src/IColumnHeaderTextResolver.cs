/*
 * Interface for resolving one property's column header text for item type T from its
 * configuration, a naming convention and localization.
 */
namespace Priberex.ImportExport.Core
{
    public interface IColumnHeaderTextResolver
    {
        string GetColumnHeaderText<T>(
            IPropertyConfiguration<T> singlePropertyConfiguration,
            IColumnHeaderTextConvention columnHeaderTextConvention,
            ILocalizationHelper localizationHelper)
            where T : class, new();
    }
}
