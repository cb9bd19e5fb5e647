/*
 * Entry step for a single-property column: WithValue supplies the getter expression and opens the
 * main configuration step.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface ISingleValuePropertyConfigurationWithName<T, TProperty> : IFluentInterface where T : class
{
    ISinglePropertyConfigurationWithValue<T, TProperty> WithValue(Expression<Func<T, TProperty>> valueExpression);
}
