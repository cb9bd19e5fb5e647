/*
 * A property whose getter returns a sequence of objects per item; GetValues and GetDefinition
 * expose these as output values and a column definition.
 */
using System;
using System.Collections.Generic;

namespace Priberex.ImportExport.Core;

public interface IMultipleValuesPropertyConfiguration<T> : IPropertyConfiguration<T>, IGenericPropertyConfiguration<T>
    where T : class, new()
{
    Func<T, IEnumerable<object>> PropertyValues { get; }
    IEnumerable<PropertyValue> GetValues(T item);
    PropertyDefinition GetDefinition();
}
