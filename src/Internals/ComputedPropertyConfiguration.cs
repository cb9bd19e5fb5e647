/*
 * Stores the setup for a spreadsheet column whose value comes from a running computation over the
 * items, and turns it into per-row values and a column definition. The fluent builder classes fill
 * its properties and transformation lists. GetValue and GetDefinition then ask a processor for the
 * next computed value, apply each colour rule whose predicate matches, and select the text
 * transformations. With the processor shown here, Compute advances a running state, so every call
 * to either method counts as one step of the computation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfiguration<T> : IComputedPropertyConfiguration<T>
    where T : class, new()
    {
        public Guid Id { get; internal set; }
        public string PropertyName { get; internal set; }
        public Type PropertyType { get; internal set; }
        public object StartingValue { get; internal set; }
        /// <summary>
        /// Folds an item into the previous computed value and returns the new one; the processor
        /// calls it with its last result, starting from StartingValue.
        /// </summary>
        public Func<T, object, object> ComputedValue { get; internal set; }
        /// <summary>
        /// Maps an item and its computed value to the cell value; when this is null, the cell value
        /// is null.
        /// </summary>
        public Func<T, object, object>? PropertyValue { get; internal set; }
        public Func<string, string> ColumnHeaderText { get; internal set; }
        public bool WrapText { get; internal set; }
        public int? Width { get; internal set; }
        /// <summary>
        /// Defaults to true, so the column auto-fits unless the builder turns it off.
        /// </summary>
        public bool AutoFit { get; internal set; } = true;
        /// <summary>
        /// Each list keeps its rules in the order they were added, which decides the winner among
        /// colour rules.
        /// </summary>
        private readonly IList<ComputedPropertyTextTranformation<T>> textTransformations = new List<ComputedPropertyTextTranformation<T>>();
        private readonly IList<ComputedPropertyColorTransformation<T>> fontColorTransformations = new List<ComputedPropertyColorTransformation<T>>();
        private readonly IList<ComputedPropertyColorTransformation<T>> cellColorTransformations = new List<ComputedPropertyColorTransformation<T>>();

        /// <summary>
        /// Builds the cell for one item; the single computed value for this step feeds the colour
        /// predicates, the cell value function and the text transformation predicates, so all of
        /// them see the same value.
        /// </summary>
        public PropertyValue GetValue(T item, IEnumerable<T> items, IComputedPropertyProcessor<T> computedPropertyProcessor)
        {
            Color? fontColor = null;
            Color? cellColor = null;

            // Call this once per item and in item order, since each call builds on the previous
            // computed value.
            var computedValue = computedPropertyProcessor.Compute(item);

            // Every rule is checked and the last matching one wins; e.g. with rules [Red when v <
            // 0, Blue always], v = -3 gives Blue because Blue is checked last. When no rule
            // matches, the colour stays null.
            foreach (var fontColorTransformation in fontColorTransformations)
            {
                if (fontColorTransformation.When(item, computedValue))
                {
                    fontColor = fontColorTransformation.Color;
                }
            }

            foreach (var cellColorTransformation in cellColorTransformations)
            {
                if (cellColorTransformation.When(item, computedValue))
                {
                    cellColor = cellColorTransformation.Color;
                }
            }

            // TextTransformations is a deferred LINQ query: the predicates run when it is
            // enumerated, not here, and they run again on each enumeration.
            return new PropertyValue(
                    Value: PropertyValue?.Invoke(item, computedValue),
                    Type: PropertyType,
                    WrapText: WrapText,
                    AutoFit: AutoFit,
                    Width: Width,
                    FontColor: fontColor,
                    CellColor: cellColor
                )
            {
                TextTransformations = textTransformations.Where(tt => tt.When(item, items, computedValue)).Select(tt => tt.TextTransformationType)
            };
        }

        /// <summary>
        /// Builds the column definition by running the same steps as GetValue against a newly
        /// initialised T, with an empty item list.
        /// </summary>
        public PropertyDefinition GetDefinition(IImportExportConfiguration<T> configuration, IComputedPropertyProcessor<T> computedPropertyProcessor)
        {
            // No real row exists at this point, so the value, colour and text rules all run
            // against a fresh instance made by the configuration.
            var fromValue = configuration.InitializeClass<T>();

            Color? fontColor = null;
            Color? cellColor = null;

            // With a processor that keeps state, this call also advances it, so calling
            // GetDefinition between GetValue calls shifts the running value.
            var computedValue = computedPropertyProcessor.Compute(fromValue);

            foreach (var fontColorTransformation in fontColorTransformations)
            {
                if (fontColorTransformation.When(fromValue, computedValue))
                {
                    fontColor = fontColorTransformation.Color;
                }
            }

            foreach (var cellColorTransformation in cellColorTransformations)
            {
                if (cellColorTransformation.When(fromValue, computedValue))
                {
                    cellColor = cellColorTransformation.Color;
                }
            }

            return new PropertyValue(
                    Value: PropertyValue?.Invoke(fromValue, computedValue),
                    Type: PropertyType,
                    WrapText: WrapText,
                    AutoFit: AutoFit,
                    Width: Width,
                    FontColor: fontColor,
                    CellColor: cellColor
                )
            {
                TextTransformations = textTransformations.Where(tt => tt.When(fromValue, Enumerable.Empty<T>(), computedValue)).Select(tt => tt.TextTransformationType)
            };
        }

        /// <summary>
        /// The Add methods append without checking for duplicates, so a repeated text rule yields
        /// its type twice.
        /// </summary>
        internal void AddTextTransormation(ComputedPropertyTextTranformation<T> textTranformation) => textTransformations.Add(textTranformation);
        internal void AddFontColorTransformation(ComputedPropertyColorTransformation<T> colorTransformation) => fontColorTransformations.Add(colorTransformation);
        internal void AddCellColorTransformation(ComputedPropertyColorTransformation<T> colorTransformation) => cellColorTransformations.Add(colorTransformation);
    }
}
