/*
 * Forms the central step of the computed property builder once the value function is set. Plain
 * settings are written straight onto the shared property configuration and return this builder.
 * Colour and text transformation calls return a sub-builder, which adds its rule to the same
 * configuration and then returns a new builder of this kind. Every builder in the chain shares one
 * property configuration object, so settings made at any step land on the registered property.
 */
using Priberex.ImportExport.Core.FluentInterface;

using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfigurationWithValue<T, TValue> : IComputedPropertyConfigurationWithValue<T, TValue>
    where T : class, new()
    where TValue : struct
    {
        private readonly ImportExportConfiguration<T> configuration;
        private readonly ComputedPropertyConfiguration<T> propertyConfiguration;

        internal ComputedPropertyConfigurationWithValue(ImportExportConfiguration<T> configuration, ComputedPropertyConfiguration<T> propertyConfiguration)
        {
            this.configuration = configuration;
            this.propertyConfiguration = propertyConfiguration;
        }

        /// <summary>
        /// No rule is added until When or Always is called on the returned builder.
        /// </summary>
        public IComputedPropertyConfigurationWithValueAndTextTransformation<T, TValue> ApplyTextTransformation(TextTransformationType textTransformationType) => new ComputedPropertyConfigurationWithValueAndTextTransformation<T, TValue>(configuration, propertyConfiguration, textTransformationType);

        /// <summary>
        /// The compiled function receives a string and returns the header text; calling this again
        /// replaces the previous function.
        /// </summary>
        public IComputedPropertyConfigurationWithValue<T, TValue> ColumnHeaderText(Expression<Func<string, string>> columnHeaderText)
        {
            propertyConfiguration.ColumnHeaderText = columnHeaderText.Compile();
            return this;
        }

        public IComputedPropertyConfigurationWithValueAndFontColor<T, TValue> FontColor(Color color) => new ComputedPropertyConfigurationWithValueAndFontColor<T, TValue>(configuration, propertyConfiguration, color);
        public IComputedPropertyConfigurationWithValueAndCellColor<T, TValue> CellColor(Color color) => new ComputedPropertyConfigurationWithValueAndCellColor<T, TValue>(configuration, propertyConfiguration, color);

        public IComputedPropertyConfigurationWithValue<T, TValue> WrapText(bool wrapText)
        {
            propertyConfiguration.WrapText = wrapText;
            return this;
        }

        public IComputedPropertyConfigurationWithValue<T, TValue> AutoFit(bool autoFit)
        {
            propertyConfiguration.AutoFit = autoFit;
            return this;
        }

        /// <summary>
        /// Stored as given, with no range check on the number.
        /// </summary>
        public IComputedPropertyConfigurationWithValue<T, TValue> Width(int pixels)
        {
            propertyConfiguration.Width = pixels;
            return this;
        }
    }
}
