/*
 * Picks a column header in a fixed order of precedence. First comes the property's own
 * ColumnHeaderText delegate, then a localized string for T keyed by the property name, then the
 * naming convention. Each step is tried only when the one before it gave null, so a delegate that
 * returns an empty string still stops the search.
 */
namespace Priberex.ImportExport.Core.Implementations
{
    internal class DefaultColumnHeaderTextResolver : IColumnHeaderTextResolver
    {
        public string GetColumnHeaderText<T>(
            IPropertyConfiguration<T> singlePropertyConfiguration,
            IColumnHeaderTextConvention columnHeaderTextConvention,
            ILocalizationHelper localizationHelper)
            where T : class, new()
        {
            // The delegate receives the property name and may itself be null, which sends the
            // lookup on to localization.
            string columnHeaderText = singlePropertyConfiguration.ColumnHeaderText?.Invoke(singlePropertyConfiguration.PropertyName);

            if (columnHeaderText == null)
            {
                // A null localization helper skips this step. LocalizationHelper returns null for
                // a missing or whitespace value, so such a value falls through to the convention.
                columnHeaderText = localizationHelper?.GetStringIfExists<T>(singlePropertyConfiguration.PropertyName);

                if (columnHeaderText == null)
                {
                    columnHeaderText = columnHeaderTextConvention.GetColumnHeaderText(singlePropertyConfiguration.PropertyName);
                }
            }
            
            return columnHeaderText;
        }
    }
}
