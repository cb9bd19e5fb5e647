/*
 * One property read through an untyped getter and written through a setter expression, with an
 * import check expression; GetValue, GetDefinition and GetSetter turn it into export values,
 * column definitions and import setters.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core;

public interface
    ISingleValuePropertyConfiguration<T> : IPropertyConfiguration<T>, IGenericPropertyConfiguration<T>
    where T : class, new()
{
    bool IsNested { get; }
    Func<T, object> PropertyValue { get; }
    Expression<Action<T, object>> PropertySetter { get; }
    Expression<Func<object, bool>> PropertyImportValidation { get; }
    /// <summary>
    /// GetValue also receives the sequence of all items and the validation values.
    /// </summary>
    PropertyValue GetValue(T item, IEnumerable<T> items, IImportExportConfiguration<T> configuration, IValidationValuesConfiguration<T> validationValuesConfiguration);
    PropertyDefinition GetDefinition(IImportExportConfiguration<T> configuration, IValidationValuesConfiguration<T> validationValuesConfiguration);
    PropertySetter<T> GetSetter(IImportExportConfiguration<T> configuration, ILocalizationHelper localizationHelper);
}
