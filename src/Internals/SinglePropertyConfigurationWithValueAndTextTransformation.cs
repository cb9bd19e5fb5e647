/*
 * Fluent step that holds one pending text transformation type until a condition is chosen. When
 * and Always each record a TextTransformation with that type on the shared property configuration,
 * then return to the with-value step for further chaining. The condition receives the current item
 * and the full item list during export. When a column definition is built, it receives an empty
 * list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;

namespace Priberex.ImportExport.Core.Internals
{
    internal class SinglePropertyConfigurationWithValueAndTextTransformation<T, TProperty> : ISinglePropertyConfigurationWithValueAndTextTransformation<T, TProperty>
        where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;
        private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;
        private readonly TextTransformationType textTransformationType;

        public SinglePropertyConfigurationWithValueAndTextTransformation(
            ImportExportConfiguration<T> configuration,
            SingleValuePropertyConfiguration<T> propertyConfiguration,
            TextTransformationType textTransformationType)
        {
            this.configuration = configuration;
            this.propertyConfiguration = propertyConfiguration;
            this.textTransformationType = textTransformationType;
        }

        /// <summary>
        /// The expression is stored as given, and TextTransformation&lt;T&gt; decides how it is
        /// evaluated.
        /// </summary>
        public ISinglePropertyConfigurationWithValue<T, TProperty> When(
            Expression<Func<T, IEnumerable<T>, bool>> whenExpression)
        {
            propertyConfiguration.AddTextTransformation(new TextTransformation<T>(textTransformationType,
                whenExpression));

            return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
        }

        public ISinglePropertyConfigurationWithValue<T, TProperty> Always()
        {
            // The condition ignores both arguments, so the transformation applies to every row and
            // to the column definition.
            propertyConfiguration.AddTextTransformation(new TextTransformation<T>(textTransformationType,
                (x, items) => true));
            
            return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
        }
        
        /// <summary>
        /// IFluentInterface.GetType is implemented explicitly by forwarding to the object's runtime
        /// GetType.
        /// </summary>
        Type IFluentInterface.GetType() => GetType();
    }
}
