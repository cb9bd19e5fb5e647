/*
 * Describes a column's look and validation as a record. The adapter reads its formats, colours,
 * wrapping and text transformations to build cell styles, and its width, auto-fit and list
 * settings to set up each column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priberex.ImportExport.Core;

/// <summary>
/// How a column looks with no data: its type, layout, formats and validation.
/// </summary>
public record PropertyDefinition(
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
{
    /// <summary>
    /// Defaults to an empty sequence so that GetStyle can call Distinct on it directly. It is set
    /// through an initializer, not through the constructor.
    /// </summary>
    public IEnumerable<TextTransformationType> TextTransformations { get; init; } = Enumerable.Empty<TextTransformationType>();
}
