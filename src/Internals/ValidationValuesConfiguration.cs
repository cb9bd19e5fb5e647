/*
 * Collects allowed values for list validation, keyed by property name, for one export. ValuesFor
 * stores the values for the property named by the expression. GetValuesFor, reachable only through
 * the interface, answers a name with those values or with an empty sequence. The internal
 * constructor means instances come from factory methods such as
 * ExcelExport.CreateValidationValuesConfigurationFor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Priberex.Library.Core.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ValidationValuesConfiguration<T> : IValidationValuesConfiguration<T>
        where T : class
    {
        private readonly ConcurrentDictionary<string, IEnumerable<object>>
            valuesListsForProperties = new ConcurrentDictionary<string, IEnumerable<object>>();

        internal ValidationValuesConfiguration()
        {
        }

        /// <summary>
        /// Only the first ValuesFor call for a given property name is kept. TryAdd ignores later
        /// values for that name, and a null values argument makes Select throw.
        /// </summary>
        public IValidationValuesConfiguration<T> ValuesFor<TProperty>(Expression<Func<T, TProperty>> property,
            IEnumerable<TProperty> values)
        {
            var propertyInfo = property.GetPropertyInfo();

            // Select is deferred, so the source sequence is enumerated again each time the values
            // are read.
            valuesListsForProperties.TryAdd(propertyInfo.Name, values.Select(x => (object) x));

            return this;
        }

        IEnumerable<object> IValidationValuesConfiguration<T>.GetValuesFor(string propertyName)
        {
            if (valuesListsForProperties.TryGetValue(propertyName, out var values))
            {
                return values;
            }

            return Enumerable.Empty<object>();
        }
    }
}
