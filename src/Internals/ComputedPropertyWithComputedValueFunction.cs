/*
 * Forms the last required step of the computed property builder. It compiles the cell value
 * function and registers the property with the configuration, then returns the builder for
 * optional settings.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyWithComputedValueFunction<T, TProperty, TValue> : IComputedPropertyWithComputedValueFunction<T, TProperty, TValue>
    where T : class, new()
    where TValue : struct
    {
        private readonly ImportExportConfiguration<T> configuration;
        private readonly ComputedPropertyConfiguration<T> propertyConfiguration;

        internal ComputedPropertyWithComputedValueFunction(ImportExportConfiguration<T> configuration, ComputedPropertyConfiguration<T> propertyConfiguration)
        {
            this.configuration = configuration;
            this.propertyConfiguration = propertyConfiguration;
        }

        public IComputedPropertyConfigurationWithValue<T, TValue> WithValue(Expression<Func<T, TValue, TValue>> valueExpression)
        {
            // The expression is rewritten to take the running value as object and to return
            // object, so it fits the untyped PropertyValue delegate that GetValue invokes.
            propertyConfiguration.PropertyValue = valueExpression
                .ConvertExpressionParameterToObject<T, TValue, TValue>()
                .ConvertExpressionReturnTypeToObject<T, object, TValue>()
                .Compile();

            // Registration happens only here, so a chain that stops before WithValue never adds
            // its property to the configuration.
            configuration.AddProperty(propertyConfiguration);

            return new ComputedPropertyConfigurationWithValue<T, TValue>(configuration, propertyConfiguration);
        }
    }
}
