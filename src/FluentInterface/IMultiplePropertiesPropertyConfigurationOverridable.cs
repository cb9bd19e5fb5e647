/*
 * Counterpart of the configured step for overrides: ColumnHeaderText chains, and And goes back to
 * the overridable collection step for further ExcludeProperty or OverrideProperty calls.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IMultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty>
    : IFluentInterface where T : class where TCollection : class
{
    IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection> And();
    IMultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty> ColumnHeaderText(Expression<Func<string, string>> columnHeaderText);
}
