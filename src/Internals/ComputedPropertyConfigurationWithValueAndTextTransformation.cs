/*
 * Holds a pending text transformation rule for a computed property. It keeps the transformation
 * type until When or Always is called, then adds the rule to the property configuration and
 * returns to the main builder. Unlike colour rules, its predicate also receives the full item
 * list.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfigurationWithValueAndTextTransformation<T, TValue> : IComputedPropertyConfigurationWithValueAndTextTransformation<T, TValue>
    where T : class, new()
    where TValue : struct
    {
        private readonly ImportExportConfiguration<T> exportConfiguration;
        private readonly ComputedPropertyConfiguration<T> propertyConfiguration;
        private readonly TextTransformationType textTransformationType;

        public ComputedPropertyConfigurationWithValueAndTextTransformation(ImportExportConfiguration<T> exportConfiguration, ComputedPropertyConfiguration<T> propertyConfiguration, TextTransformationType textTransformationType)
        {
            this.exportConfiguration = exportConfiguration;
            this.propertyConfiguration = propertyConfiguration;
            this.textTransformationType = textTransformationType;
        }

        /// <summary>
        /// The item list is the collection passed to GetValue; when the column definition is built
        /// it is an empty sequence, so predicates that look at other items must cope with an empty
        /// list.
        /// </summary>
        public IComputedPropertyConfigurationWithValue<T, TValue> When(Expression<Func<T, IEnumerable<T>, TValue, bool>> whenExpression)
        {
            propertyConfiguration.AddTextTransormation(new ComputedPropertyTextTranformation<T>(textTransformationType, whenExpression.ConvertExpressionParameterToObject<T, IEnumerable<T>, TValue, bool>()));
            return new ComputedPropertyConfigurationWithValue<T, TValue>(exportConfiguration, propertyConfiguration);
        }

        public IComputedPropertyConfigurationWithValue<T, TValue> Always()
        {
            // Each matching rule contributes its type, so several transformations can apply to one
            // cell, and duplicate types are not merged.
            propertyConfiguration.AddTextTransormation(new ComputedPropertyTextTranformation<T>(textTransformationType, (x, items, v) => true));
            return new ComputedPropertyConfigurationWithValue<T, TValue>(exportConfiguration, propertyConfiguration);
        }
    }
}
