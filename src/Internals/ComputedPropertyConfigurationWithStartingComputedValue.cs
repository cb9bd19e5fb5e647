/*
 * Forms the second builder step. It creates the property configuration from the property
 * expression and the starting value, then takes the accumulator expression that computes each next
 * value.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfigurationWithStartingComputedValue<T, TProperty, TValue> : IComputedPropertyConfigurationWithStartingComputedValue<T, TProperty, TValue>
    where T : class, new()
    where TValue : struct
    {
        private readonly ImportExportConfiguration<T> configuration;
        private readonly ComputedPropertyConfiguration<T> propertyConfiguration;

        internal ComputedPropertyConfigurationWithStartingComputedValue(ImportExportConfiguration<T> configuration, Expression<Func<T, TProperty>> property, TValue startingValue)
        {
            this.configuration = configuration;

            propertyConfiguration = PropertyConfigurationBuilder.BuildProperty(property, startingValue);
            // StartingValue is assigned explicitly here, and the processor reads it as its first
            // running value.
            propertyConfiguration.StartingValue = startingValue;
        }

        public IComputedPropertyWithComputedValueFunction<T, TProperty, TValue> WillComputeValue(Expression<Func<T, TValue, TValue>> computedValueExpression)
        {
            // The typed (item, value) => value expression is rewritten to take and return object
            // and is compiled once, so it fits the untyped ComputedValue delegate; the processor
            // passes the boxed running value back in on each call.
            propertyConfiguration.ComputedValue = computedValueExpression.ConvertExpressionReturnTypeToObject().ConvertExpressionParameterToObject<T, TValue, object>().Compile();
            // The property is not registered with the configuration yet; that happens only in
            // WithValue.
            return new ComputedPropertyWithComputedValueFunction<T, TProperty, TValue>(configuration, propertyConfiguration);
        }
    }
}
