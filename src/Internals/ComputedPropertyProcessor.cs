/*
 * Holds the running value of one computed property across items. The value starts at the
 * configured starting value, and each Compute call replaces it with the result of the
 * configuration's value function.
 */
using System;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyProcessor<T> : IComputedPropertyProcessor<T>
    where T: class, new()
    {
        public Guid PropertyConfigurationId => PropertyConfiguration == null ? Guid.Empty : PropertyConfiguration.Id;
        public IComputedPropertyConfiguration<T> PropertyConfiguration { get; private set; }

        private object? actualValue;

        internal ComputedPropertyProcessor(IComputedPropertyConfiguration<T> propertyConfiguration)
        {
            PropertyConfiguration = propertyConfiguration;
            actualValue = propertyConfiguration.StartingValue;
        }

        /// <summary>
        /// Results depend on call order; e.g. with start 0 and (x, v) =&gt; v + x.Amount, amounts 2
        /// then 5 give 2 and then 7.
        /// </summary>
        public object? Compute(T item)
        {
            actualValue = PropertyConfiguration.ComputedValue(item, actualValue);
            return actualValue;
        }
    }
}
