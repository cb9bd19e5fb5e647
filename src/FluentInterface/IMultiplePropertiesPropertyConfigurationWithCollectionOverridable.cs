/*
 * Adjusts members of a collection type: ExcludeProperty stays on this step, while OverrideProperty
 * moves to a step where the column header text can be replaced before And returns here.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection> : IFluentInterface where T : class
    where TCollection : class
{
    IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection> ExcludeProperty<TProperty>(Expression<Func<TCollection, TProperty>> property);

    IMultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty> OverrideProperty<TProperty>(Expression<Func<TCollection, TProperty>> property);
}
