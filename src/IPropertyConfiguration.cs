/*
 * Common identity of a configured property: its runtime type, its name and a header text mapping.
 */
using System;

namespace Priberex.ImportExport.Core;

public interface IPropertyConfiguration<T> : IGenericPropertyConfiguration<T>
    where T : class, new()
{
    Type PropertyType { get; }
    string PropertyName { get; }
    Func<string, string> ColumnHeaderText { get; }
}
