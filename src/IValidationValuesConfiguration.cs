/*
 * ValuesFor registers allowed values per property and returns the builder for chaining;
 * GetValuesFor reads them back, untyped, by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core;

public interface IValidationValuesConfiguration<T> where T : class
{
    IValidationValuesConfiguration<T> ValuesFor<TProperty>(Expression<Func<T, TProperty>> property, IEnumerable<TProperty> values);
    IEnumerable<object> GetValuesFor(string propertyName);
}
