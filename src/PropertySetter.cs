using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core;

/// <summary>
/// What the import needs for one column: the header it is matched by, how to convert, check and
/// assign the cell's value.
/// </summary>
public record PropertySetter<T>(
    string ColumnHeaderText,
    Expression<Action<T, object>> Setter,
    Type PropertyType,
    Expression<Func<object, bool>> ImportValidation,
    Expression<Func<object, string>> ImportValidationMessage,
    string DateTimeFormat,
    string NumberFormat,
    object DefaultValueOnImport) where T : class, new();
