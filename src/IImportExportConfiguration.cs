/*
 * Read side of a per-type configuration: plain settings, plus methods that turn an exclusion and
 * validation setup into header texts, row values, column definitions and import setters.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Priberex.ImportExport.Core;

public interface IImportExportConfiguration<T>
    where T : class, new()
{
    string ConfigurationName { get; }
    IColumnHeaderTextConvention ColumnHeaderTextConvention { get; }
    IColumnHeaderTextResolver ColumnHeaderTextResolver { get; }
    string FileName { get; }
    int AddEmptyRows { get; }
    int SheetIndex { get; }
    string SheetName { get; }
    bool SkipEmptyRows { get; }
    DateTimeFormatInfo DateTimeFormatInfo { get; }
    IEnumerable<TextTransformation<T>> HeaderTextTransformations { get; }
    IEnumerable<string> GetColumnHeaderTexts(IExcludedColumnsConfiguration<T> excludedColumnsConfiguration);
    /// <summary>
    /// Returns a sequence of value sequences for one item; the sequence of all items is passed too,
    /// so the values can depend on other rows.
    /// </summary>
    IEnumerable<IEnumerable<PropertyValue>> GetValuesFor(T item, IEnumerable<T> items, IExcludedColumnsConfiguration<T> excludedColumnsConfiguration,
        IValidationValuesConfiguration<T> validationValuesConfiguration);
    IEnumerable<PropertyDefinition> GetDefinitionsFor(IExcludedColumnsConfiguration<T> excludedColumnsConfiguration,
        IValidationValuesConfiguration<T> validationValuesConfiguration);
    IEnumerable<PropertySetter<T>> GetSettersFor(IExcludedColumnsConfiguration<T> excludedColumnsConfiguration);
    /// <summary>
    /// TImport is a separate type parameter, so it need not be T.
    /// </summary>
    TImport InitializeClass<TImport>() where TImport : class, new();
}
