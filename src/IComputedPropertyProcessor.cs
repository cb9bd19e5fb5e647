/*
 * Interface for a processor that exposes the computed property configuration it serves, that
 * configuration's Id, and Compute for one item.
 */
using System;

namespace Priberex.ImportExport.Core
{
    public interface IComputedPropertyProcessor<T> where T : class, new()
    {
        Guid PropertyConfigurationId { get; }

        IComputedPropertyConfiguration<T> PropertyConfiguration { get; }
        
        object Compute(T item);
    }
}
