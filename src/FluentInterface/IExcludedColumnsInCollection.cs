/*
 * Scoped builder for excluding members of a collection type; ExcludeProperty chains, and
 * EndCollectionExclusion returns to the outer exclusion configuration.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IExcludedColumnsInCollection<T, TCollection>
    where T : class where TCollection : class
{
    IExcludedColumnsInCollection<T, TCollection> ExcludeProperty<TProperty>(Expression<Func<TCollection, TProperty>> property);
    IExcludedColumnsConfiguration<T> EndCollectionExclusion();
}
