/*
 * Holds a pending font colour rule. It keeps the colour until a condition or Always is given, then
 * appends the rule to the property configuration's font colour list. It then hands back the main
 * computed property builder.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfigurationWithValueAndFontColor<T, TValue> : IComputedPropertyConfigurationWithValueAndFontColor<T, TValue>
    where T : class, new()
    where TValue : struct
    {
        private readonly ImportExportConfiguration<T> exportConfiguration;
        private readonly ComputedPropertyConfiguration<T> propertyConfiguration;
        private readonly Color color;

        public ComputedPropertyConfigurationWithValueAndFontColor(ImportExportConfiguration<T> configuration, ComputedPropertyConfiguration<T> propertyConfiguration, Color color)
        {
            exportConfiguration = configuration;
            this.propertyConfiguration = propertyConfiguration;
            this.color = color;
        }

        public IComputedPropertyConfigurationWithValue<T, TValue> When(Expression<Func<T, TValue, bool>> whenExpression)
        {
            // The predicate's typed value parameter becomes object, so the rule can be evaluated
            // with the boxed running value that GetValue obtains from the processor.
            var whenConditionExpression = whenExpression.ConvertExpressionParameterToObject<T, TValue, bool>();
            propertyConfiguration.AddFontColorTransformation(new ComputedPropertyColorTransformation<T>(color, whenConditionExpression));
            return new ComputedPropertyConfigurationWithValue<T, TValue>(exportConfiguration, propertyConfiguration);
        }

        public IComputedPropertyConfigurationWithValue<T, TValue> Always()
        {
            // Adds a rule that always matches; because the last matching rule wins, it overrides
            // every font colour rule added before it, while a rule added after it still wins
            // whenever that rule matches.
            propertyConfiguration.AddFontColorTransformation(new ComputedPropertyColorTransformation<T>(color, (x, v) => true));
            return new ComputedPropertyConfigurationWithValue<T, TValue>(exportConfiguration, propertyConfiguration);
        }
    }
}
