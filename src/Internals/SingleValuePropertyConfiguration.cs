/*
 * Holds the full configuration of one single-value column and turns it into three things. GetValue
 * builds one cell per item during export, and GetDefinition builds column-level formatting from a
 * freshly initialized item. GetSetter builds the header and conversion settings used on import.
 * The fluent builder types fill the settable properties and append color and text transformation
 * rules through the internal Add methods. Rules are evaluated only when a value or definition is
 * requested, in the order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Priberex.Library.Core;

namespace Priberex.ImportExport.Core.Internals
{
    internal class SingleValuePropertyConfiguration<T> : ISingleValuePropertyConfiguration<T>
        where T : class, new()
    {
        /// <summary>
        /// The property name is the key used for header lookup, localization and values from the
        /// validation values configuration.
        /// </summary>
        public string PropertyName { get; internal set; }

        public bool IsNested { get; internal set; }

        public Type PropertyType { get; internal set; }

        public Func<string, string> ColumnHeaderText { get; internal set; }

        /// <summary>
        /// Returns the cell's value boxed as object, as compiled by WithValue.
        /// </summary>
        public Func<T, object> PropertyValue { get; internal set; }

        public object DefaultValueOnImport { get; internal set; }

        /// <summary>
        /// When this returns true for an item, its cell is empty and none of the other settings are
        /// evaluated for it.
        /// </summary>
        public Func<T, bool> EmptyWhen { get; internal set; }

        public Expression<Action<T, object>> PropertySetter { get; internal set; }

        public ValidationType ValidationType { get; internal set; }

        public Func<string> ValidationInputMessageTitle { get; internal set; }

        public Func<string> ValidationInputMessage { get; internal set; }

        public Func<string> ValidationErrorTitle { get; internal set; }

        public Func<string> ValidationErrorMessage { get; internal set; }

        public ValidationErrorStyle ValidationErrorStyle { get; internal set; }

        /// <summary>
        /// Values supplied here take precedence over the validation values configuration. A null
        /// delegate, or a null result, defers to that configuration.
        /// </summary>
        public Func<IEnumerable<object>> ListValidationValues { get; internal set; }

        public string ListValidationValuesExternalSheetName { get; internal set; }

        public Expression<Func<object, bool>> PropertyImportValidation { get; internal set; }

        public Expression<Func<object, string>> PropertyValidationMessage { get; internal set; }

        public bool WrapText { get; internal set; }

        /// <summary>
        /// Defaults to true, so columns are auto-fitted unless configured otherwise.
        /// </summary>
        public bool AutoFit { get; internal set; } = true;

        public int? Width { get; internal set; }

        /// <summary>
        /// Receives the configuration's DateTimeFormatInfo. A null delegate or a null result falls
        /// back to its ShortDatePattern.
        /// </summary>
        public Func<DateTimeFormatInfo, string> DateTimeFormat { get; internal set; }

        public string NumberFormat { get; internal set; }

        /// <summary>
        /// The value delegate runs only after the EmptyWhen check. The text transformation filter
        /// is deferred and runs only when TextTransformations is enumerated, against this item and
        /// the items list.
        /// </summary>
        public PropertyValue GetValue(
            T item,
            IEnumerable<T> items,
            IImportExportConfiguration<T> configuration,
            IValidationValuesConfiguration<T> validationValuesConfiguration)
        {
            if (EmptyWhen?.Invoke(item) == true)
            {
                return Priberex.ImportExport.Core.PropertyValue.Empty();
            }

            Color? fontColor = null;
            Color? cellColor = null;

            // Every matching rule overwrites the previous one, so the last match in insertion
            // order wins. For example, with red when overdue and then green when paid, an item
            // that is both gets green. Font and cell colors are resolved independently.
            foreach (ColorTransformation<T> colorTransformation in fontColorTransformations)
            {
                if (colorTransformation.When(item))
                {
                    fontColor = colorTransformation.Color;
                }
            }

            foreach (ColorTransformation<T> colorTransformation in cellColorTransformations)
            {
                if (colorTransformation.When(item))
                {
                    cellColor = colorTransformation.Color;
                }
            }

            // For example, with no DateTimeFormat delegate and an invariant DateTimeFormatInfo,
            // the pattern becomes "MM/dd/yyyy".
            string dateTimeFormat = DateTimeFormat?.Invoke(configuration.DateTimeFormatInfo)
                                    ?? configuration.DateTimeFormatInfo.ShortDatePattern;

            // The validation message delegates and the list values are invoked once per cell. When
            // ListValidationValues gives nothing, validationValuesConfiguration must not be null.
            // The ValidationValuesConfiguration shown then returns an empty sequence for an
            // unknown name.
            return new PropertyValue(
                    PropertyValue(item),
                    PropertyType,
                    WrapText,
                    AutoFit,
                    Width,
                    fontColor,
                    cellColor,
                    dateTimeFormat,
                    NumberFormat,
                    ValidationType,
                    ValidationInputMessageTitle?.Invoke(),
                    ValidationInputMessage?.Invoke(),
                    ValidationErrorTitle?.Invoke(),
                    ValidationErrorMessage?.Invoke(),
                    ValidationErrorStyle,
                    ListValidationValues?.Invoke() ?? validationValuesConfiguration.GetValuesFor(PropertyName),
                    ListValidationValuesExternalSheetName)
                {
                    TextTransformations =
                        textTransformations.Where(tt => tt.When(item, items))
                            .Select(tt => tt.TextTransformationType)
                };
        }

        /// <summary>
        /// Mirrors GetValue for the whole column, but carries no cell value. When EmptyWhen matches
        /// the template item, the empty PropertyValue is returned as the definition.
        /// </summary>
        public PropertyDefinition GetDefinition(
            IImportExportConfiguration<T> configuration,
            IValidationValuesConfiguration<T> validationValuesConfiguration)
        {
            // Color and text rules here see an item produced by the configuration's
            // InitializeClass, not real row data. Text conditions also get an empty items list.
            T item = configuration.InitializeClass<T>();

            if (EmptyWhen?.Invoke(item) == true)
            {
                return Priberex.ImportExport.Core.PropertyValue.Empty();
            }

            Color? fontColor = null;
            Color? cellColor = null;

            foreach (ColorTransformation<T> colorTransformation in fontColorTransformations)
            {
                if (colorTransformation.When(item))
                {
                    fontColor = colorTransformation.Color;
                }
            }

            foreach (ColorTransformation<T> colorTransformation in cellColorTransformations)
            {
                if (colorTransformation.When(item))
                {
                    cellColor = colorTransformation.Color;
                }
            }

            string dateTimeFormat = DateTimeFormat?.Invoke(configuration.DateTimeFormatInfo)
                                    ?? configuration.DateTimeFormatInfo.ShortDatePattern;

            return new PropertyDefinition(
                    PropertyType,
                    WrapText,
                    AutoFit,
                    Width,
                    fontColor,
                    cellColor,
                    dateTimeFormat,
                    NumberFormat,
                    ValidationType,
                    ValidationInputMessageTitle?.Invoke(),
                    ValidationInputMessage?.Invoke(),
                    ValidationErrorTitle?.Invoke(),
                    ValidationErrorMessage?.Invoke(),
                    ValidationErrorStyle,
                    ListValidationValues?.Invoke() ?? validationValuesConfiguration.GetValuesFor(PropertyName),
                    ListValidationValuesExternalSheetName)
                {
                    TextTransformations =
                        textTransformations.Where(tt => tt.When(item, Enumerable.Empty<T>()))
                            .Select(tt => tt.TextTransformationType)
                };
        }

        /// <summary>
        /// Builds the import-side counterpart. The resolver's header is passed to
        /// CoalesceIfNullOrWhiteSpace with PropertyName as the fallback. The date pattern is
        /// resolved by the same rule as on export, so both sides use the same pattern.
        /// </summary>
        public PropertySetter<T> GetSetter(
            IImportExportConfiguration<T> configuration,
            ILocalizationHelper localizationHelper)
        {
            string columnHeaderText =
                configuration.ColumnHeaderTextResolver.GetColumnHeaderText(this,
                        configuration.ColumnHeaderTextConvention,
                        localizationHelper)
                    .CoalesceIfNullOrWhiteSpace(PropertyName);

            string dateTimeFormat = DateTimeFormat?.Invoke(configuration.DateTimeFormatInfo) 
                                    ?? configuration.DateTimeFormatInfo.ShortDatePattern;

            return new PropertySetter<T>(
                columnHeaderText,
                PropertySetter,
                PropertyType,
                PropertyImportValidation,
                PropertyValidationMessage,
                dateTimeFormat,
                NumberFormat,
                DefaultValueOnImport);
        }

        /// <summary>
        /// Transformations are kept in call order. Every matching one is applied in that order when
        /// TextTransformations is enumerated.
        /// </summary>
        internal void AddTextTransformation(TextTransformation<T> textTranformation)
        {
            textTransformations.Add(textTranformation);
        }

        /// <summary>
        /// Insertion order matters, because in GetValue and GetDefinition the last matching color
        /// rule wins.
        /// </summary>
        internal void AddFontColorTransformation(
            ColorTransformation<T> colorTransformation)
        {
            fontColorTransformations.Add(colorTransformation);
        }

        internal void AddCellColorTransformation(
            ColorTransformation<T> colorTransformation)
        {
            cellColorTransformations.Add(colorTransformation);
        }
        
        /// <summary>
        /// These lists are created with the instance and grow only through the Add methods above;
        /// nothing removes entries.
        /// </summary>
        private readonly IList<TextTransformation<T>> textTransformations = new List<TextTransformation<T>>();
        private readonly IList<ColorTransformation<T>> fontColorTransformations = new List<ColorTransformation<T>>();
        private readonly IList<ColorTransformation<T>> cellColorTransformations = new List<ColorTransformation<T>>();
    }
}
