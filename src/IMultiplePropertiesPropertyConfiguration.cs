/*
 * Groups several multiple-value property configurations under one entry; header texts need the
 * owning configuration, the exclusions and a localization helper, and values come back as a nested
 * sequence per item.
 */
using System.Collections.Generic;

namespace Priberex.ImportExport.Core;

public interface IMultiplePropertiesPropertyConfiguration<T> : IGenericPropertyConfiguration<T>
    where T : class, new()
{
    IEnumerable<IMultipleValuesPropertyConfiguration<T>> PropertyConfigurations { get; }
    IEnumerable<string> GetColumnHeaderTexts(IImportExportConfiguration<T> configuration, IExcludedColumnsConfiguration<T> excludedColumnsConfiguration,
        ILocalizationHelper localizationHelper);
    IEnumerable<IEnumerable<PropertyValue>> GetValues(T item);
}
