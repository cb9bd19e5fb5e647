/*
 * Holds a pending cell colour rule. It keeps the colour until the caller supplies a condition or
 * Always, then appends the rule to the property configuration's cell colour list. It then returns
 * to the main computed property builder.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfigurationWithValueAndCellColor<T, TValue> : IComputedPropertyConfigurationWithValueAndCellColor<T, TValue>
    where T : class, new()
    where TValue : struct
    {
        private readonly ImportExportConfiguration<T> exportConfiguration;
        private readonly ComputedPropertyConfiguration<T> propertyConfiguration;
        private readonly Color color;

        public ComputedPropertyConfigurationWithValueAndCellColor(ImportExportConfiguration<T> configuration, ComputedPropertyConfiguration<T> propertyConfiguration, Color color)
        {
            exportConfiguration = configuration;
            this.propertyConfiguration = propertyConfiguration;
            this.color = color;
        }

        /// <summary>
        /// The typed predicate on (item, value) is rewritten to take the value as object, so it can
        /// be called with the boxed running value held by the processor.
        /// </summary>
        public IComputedPropertyConfigurationWithValue<T, TValue> When(Expression<Func<T, TValue, bool>> whenExpression)
        {
            var whenConditionExpression = whenExpression.ConvertExpressionParameterToObject<T, TValue, bool>();
            propertyConfiguration.AddCellColorTransformation(new ComputedPropertyColorTransformation<T>(color, whenConditionExpression));
            return new ComputedPropertyConfigurationWithValue<T, TValue>(exportConfiguration, propertyConfiguration);
        }

        /// <summary>
        /// Adds a rule that always matches; because the last matching rule wins, it overrides every
        /// cell colour rule added before it, while a rule added after it still wins whenever that
        /// rule matches.
        /// </summary>
        public IComputedPropertyConfigurationWithValue<T, TValue> Always()
        {
            propertyConfiguration.AddCellColorTransformation(new ComputedPropertyColorTransformation<T>(color, (x, v) => true));
            return new ComputedPropertyConfigurationWithValue<T, TValue>(exportConfiguration, propertyConfiguration);
        }
    }
}
