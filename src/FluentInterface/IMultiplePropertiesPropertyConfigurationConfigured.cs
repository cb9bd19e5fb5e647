/*
 * Reached after WithValues: ColumnHeaderText can repeat, and And returns to the collection step so
 * another UseProperty can follow.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IMultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty>
    : IFluentInterface where T : class where TCollection : class
{
    IMultiplePropertiesPropertyConfigurationWithCollection<T, TCollection> And();
    IMultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty> ColumnHeaderText(Expression<Func<string, string>> columnHeaderText);
}
