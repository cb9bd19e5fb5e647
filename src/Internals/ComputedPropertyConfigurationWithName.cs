/*
 * Forms the first step of the computed property builder. It keeps the configuration and the
 * property expression and passes both on once a starting value is given. The next step then builds
 * the property configuration.
 */
using Priberex.ImportExport.Core.FluentInterface;

using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyConfigurationWithName<T, TProperty> : IComputedPropertyConfigurationWithName<T, TProperty>
    where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;

        private readonly Expression<Func<T, TProperty>> property;

        internal ComputedPropertyConfigurationWithName(ImportExportConfiguration<T> configuration, Expression<Func<T, TProperty>> property)
        {
            this.configuration = configuration;
            this.property = property;
        }

        /// <summary>
        /// TValue must be a non-nullable value type, so the starting value is never null.
        /// </summary>
        public IComputedPropertyConfigurationWithStartingComputedValue<T, TProperty, TValue> WithStartingComputedValue<TValue>(TValue startingValue)
        where TValue : struct => new ComputedPropertyConfigurationWithStartingComputedValue<T, TProperty, TValue>(configuration, property, startingValue);
    }
}
