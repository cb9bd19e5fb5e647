/*
 * Two-step start for a collection-backed set of columns: UseProperty picks a member of
 * TCollection, then WithValues must supply an expression mapping a sequence of TCollection to a
 * sequence of property values, which yields the configured step.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IMultiplePropertiesPropertyConfigurationWithCollection<T, TCollection> : IFluentInterface where T : class where TCollection : class
{
    IMultiplePropertiesPropertyConfigurationWithName<T, TCollection, TProperty> UseProperty<TProperty>(Expression<Func<TCollection, TProperty>> property);
}

public interface IMultiplePropertiesPropertyConfigurationWithName<T, TCollection, TProperty> : IFluentInterface where T : class where TCollection : class
{
    IMultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty> WithValues(
        Expression<Func<IEnumerable<TCollection>, IEnumerable<TProperty>>> values);
}
