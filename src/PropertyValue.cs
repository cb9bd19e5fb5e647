using System;
using System.Collections.Generic;

namespace Priberex.ImportExport.Core;

/// <summary>
/// One cell: its value with the look and validation of its column.
/// </summary>
public record PropertyValue(
    object Value,
    Type Type,
    bool WrapText = false,
    bool AutoFit = true,
    int? Width = null,
    Color? FontColor = null,
    Color? CellColor = null,
    string DateTimeFormat = null,
    string NumberFormat = null,
    ValidationType ValidationType = ValidationType.None,
    string ValidationInputMessageTitle = null,
    string ValidationInputMessage = null,
    string ValidationErrorTitle = null,
    string ValidationErrorMessage = null,
    ValidationErrorStyle ValidationErrorStyle = ValidationErrorStyle.Stop,
    IEnumerable<object> ListValidationValues = null,
    string ListValidationValuesExternalSheetName = null)
    : PropertyDefinition(Type, WrapText, AutoFit, Width, FontColor, CellColor, DateTimeFormat, NumberFormat, ValidationType,
        ValidationInputMessageTitle, ValidationInputMessage, ValidationErrorTitle, ValidationErrorMessage, ValidationErrorStyle,
        ListValidationValues, ListValidationValuesExternalSheetName)
{
    /// <summary>
    /// A blank cell with no format.
    /// </summary>
    public static PropertyValue Empty() => new PropertyValue(null, typeof(object));
}
