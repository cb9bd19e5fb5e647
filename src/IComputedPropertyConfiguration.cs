/*
 * Interface for a column whose value is computed for each item through a processor, not read from
 * the item directly. It carries an Id, a starting value and two delegates that take the item and
 * an extra object. GetValue and GetDefinition take a processor in place of validation values.
 */
using System;
using System.Collections.Generic;

namespace Priberex.ImportExport.Core
{
    public interface IComputedPropertyConfiguration<T> : IPropertyConfiguration<T>, IGenericPropertyConfiguration<T> where T : class, new()
    {
        Guid Id { get; }

        object StartingValue { get; }

        Func<T, object, object> ComputedValue { get; }

        Func<T, object, object> PropertyValue { get; }
        
        PropertyValue GetValue(
            T item,
            IEnumerable<T> items,
            IComputedPropertyProcessor<T> computedPropertyProcessor);
        
        PropertyDefinition GetDefinition(IImportExportConfiguration<T> configuration, IComputedPropertyProcessor<T> computedPropertyProcessor);
    }
}
