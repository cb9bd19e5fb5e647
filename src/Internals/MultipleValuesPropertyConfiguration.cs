/*
 * Holds the runtime form of collection-valued columns and builds the property configuration
 * objects from lambda expressions. MultipleValuesPropertyConfiguration<T> keeps a compiled
 * function from T to boxed values and wraps each value with the declared property type.
 * PropertyConfigurationBuilder compiles getters and builds setters by rewriting expression trees;
 * ParameterExpressionModifier swaps the typed value parameter of a setter for a cast from object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

namespace Priberex.ImportExport.Core.Internals;

/// <summary>
/// Its properties are set by PropertyConfigurationBuilder through internal setters after
/// construction, so a new instance has null members until they are filled.
/// </summary>
internal class MultipleValuesPropertyConfiguration<T> : IMultipleValuesPropertyConfiguration<T>
    where T : class, new()
{
    /// <summary>
    /// Already cast to object, so value-type elements come out boxed.
    /// </summary>
    public Func<T, IEnumerable<object>> PropertyValues { get; internal set; }

    public string PropertyName { get; internal set; }

    public Type PropertyType { get; internal set; }

    internal MultipleValuesPropertyConfiguration()
    {
    }

    public Func<string, string> ColumnHeaderText { get; internal set; }

    /// <summary>
    /// Lazy: PropertyValues(item) runs when the result is enumerated, and runs again on each new
    /// enumeration.
    /// </summary>
    public IEnumerable<PropertyValue> GetValues(T item)
    {
        foreach (var propertyValue in PropertyValues(item))
        {
            // Every value carries PropertyType, the declared TProperty, not the runtime type of
            // the boxed element.
            yield return new PropertyValue(propertyValue, PropertyType);
        }
    }

    public PropertyDefinition GetDefinition()
    {
        return new PropertyDefinition(PropertyType);
    }
}

/// <summary>
/// Turns typed or untyped lambdas into configuration objects, compiling expressions once at build
/// time.
/// </summary>
internal static class PropertyConfigurationBuilder
{
    /// <summary>
    /// Typed overload: the setter is produced from the getter expression, and the name comes from
    /// the member it accesses.
    /// </summary>
    internal static SingleValuePropertyConfiguration<T> BuildProperty<T, TProperty>(
        Expression<Func<T, TProperty>> property)
        where T : class, new()
    {
        return new SingleValuePropertyConfiguration<T>
        {
            PropertySetter = GetPropertySetterExpression(property),
            PropertyType = typeof(TProperty),
            PropertyName = ExpressionsUtilities.GetPropertyName(property)
        };
    }

    /// <summary>
    /// Untyped overload: the caller supplies the name and the nesting flag, while the type comes
    /// from lambda.ReturnType.
    /// </summary>
    internal static SingleValuePropertyConfiguration<T> BuildProperty<T>(LambdaExpression lambda, string propertyName,
        bool isNested)
        where T : class, new()
    {
        var singleValuePropertyConfiguration = new SingleValuePropertyConfiguration<T>
        {
            PropertySetter = GetPropertySetterExpression<T>(lambda)
        };

        // Compiled once here; the stored PropertyValue delegate then reuses the compiled getter
        // for every item.
        var propertyAccessExpression = GetPropertyAccessExpression<T>(lambda).Compile();
        singleValuePropertyConfiguration.PropertyValue = i => propertyAccessExpression(i);
        singleValuePropertyConfiguration.PropertyType = lambda.ReturnType;
        singleValuePropertyConfiguration.PropertyName = propertyName;
        singleValuePropertyConfiguration.IsNested = isNested;

        return singleValuePropertyConfiguration;
    }

    /// <summary>
    /// The identifier is a fresh Guid on each call, so two computed columns built from the same
    /// property still differ by Id.
    /// </summary>
    internal static ComputedPropertyConfiguration<T> BuildProperty<T, TProperty, TValue>(
        Expression<Func<T, TProperty>> property, TValue startingValue)
        where T : class, new() where TValue : struct
    {
        return new ComputedPropertyConfiguration<T>
        {
            Id = Guid.NewGuid(), PropertyType = typeof(TValue), PropertyName = ExpressionsUtilities.GetPropertyName(property)
        };
    }

    /// <summary>
    /// TCollection values are reached only through collectionExpression, and valuesExpression then
    /// projects the whole collection to the column's values.
    /// </summary>
    internal static MultipleValuesPropertyConfiguration<T> BuildProperty<T, TCollection, TProperty>(
        Expression<Func<TCollection, TProperty>> property,
        Expression<Func<T, IEnumerable<TCollection>>> collectionExpression,
        Expression<Func<IEnumerable<TCollection>, IEnumerable<TProperty>>> valuesExpression)
        where T : class, new()
        where TCollection : class
    {
        var multipleValuesPropertyConfiguration = new MultipleValuesPropertyConfiguration<T>
        {
            PropertyType = typeof(TProperty), PropertyName = ExpressionsUtilities.GetPropertyName(property)
        };

        // The result must be a lambda from T to IEnumerable<TProperty>, because the conversion
        // below requires that shape.
        var combinedExpression =
            ExpressionsUtilities.CombineCollectionSelectorWithPropertySelector(collectionExpression,
                valuesExpression);

        // Compiled a single time, when the column is configured.
        multipleValuesPropertyConfiguration.PropertyValues =
            ConvertExpressionReturnTypeToIenumerableObject(combinedExpression)
                .Compile();

        return multipleValuesPropertyConfiguration;
    }

    /// <summary>
    /// Wraps the body in Enumerable.Cast&lt;object&gt; and keeps the original parameters. For
    /// example, x =&gt; x.Items.Select(i =&gt; i.Qty) becomes x =&gt; x.Items.Select(i =&gt;
    /// i.Qty).Cast&lt;object&gt;().
    /// </summary>
    private static Expression<Func<T1, IEnumerable<object>>> ConvertExpressionReturnTypeToIenumerableObject<T1, T>(
        Expression<Func<T1, IEnumerable<T>>> expression)
    {
        // Cast is called with object as its single type argument, matched to the generic
        // Enumerable.Cast<TResult> method.
        return Expression.Lambda<Func<T1, IEnumerable<object>>>(
            Expression.Call(typeof(Enumerable), "Cast", new[] { typeof(object) },
                expression.Body),
            expression.Parameters);
    }

    internal static Expression<Action<T, object>> GetPropertySetterExpression<T, TProperty>(
        Expression<Func<T, TProperty>> propertyName)
        where T : class
    {
        return ExpressionsUtilities.ConvertExpressionParameterToObject(
            ExpressionsUtilities.GetPropertySetterExpressionFromPropertyGetterExpression(propertyName));
    }

    /// <summary>
    /// For a getter such as x =&gt; x.Address.City, this produces (x, object v) =&gt;
    /// x.Address.City = (string)v. The body must be assignable, or Expression.Assign throws.
    /// </summary>
    private static Expression<Action<T, object>> GetPropertySetterExpression<T>(LambdaExpression lambda)
        where T : class
    {
        var p1 = lambda.Parameters[0];
        // A typed value parameter named "v" whose type is the getter's return type; it is replaced
        // below by a cast from object.
        var p2 = Expression.Variable(lambda.ReturnType, "v");

        // Parameter order matters: the item parameter comes first and the value second, matching
        // Action<T, object>.
        var assignmentLambda = Expression.Lambda(Expression.Assign(lambda.Body, p2),
            new[] { p1, p2 });

        // Takes the name "v" from the assignment parameter, because ParameterExpressionModifier
        // matches parameters by name and type.
        var valueParameter = Expression.Parameter(typeof(object), assignmentLambda.Parameters.Last().Name);

        // The rewritten body still refers to the original item parameter, so that same parameter
        // object is reused as the first lambda parameter.
        return Expression.Lambda<Action<T, object>>(
            new ParameterExpressionModifier().Modify(assignmentLambda.Body, valueParameter, lambda.ReturnType),
            assignmentLambda.Parameters.First(), valueParameter);
    }

    /// <summary>
    /// Expression.Convert to object boxes value types; reference types pass through unchanged.
    /// </summary>
    private static Expression<Func<T, object>> GetPropertyAccessExpression<T>(LambdaExpression lambda)
        where T : class
    {
        return Expression.Lambda<Func<T, object>>(
            Expression.Convert(lambda.Body, typeof(object)), lambda.Parameters);
    }

    /// <summary>
    /// Replaces every parameter whose name and type match with a cast of the new object parameter
    /// to the target type, so a getter whose own parameter is also named "v" keeps it.
    /// </summary>
    internal class ParameterExpressionModifier : ExpressionVisitor
    {
        /// <summary>
        /// Set anew by each Modify call and read during that visit, so one instance handles one
        /// rewrite at a time.
        /// </summary>
        private ParameterExpression internalParameter;
        private Type internalType;

        public Expression Modify(Expression expression, ParameterExpression parameter, Type type)
        {
            internalParameter = parameter;
            internalType = type;

            return Visit(expression);
        }

        /// <summary>
        /// A parameter with the same name but a different type is left alone by this check.
        /// </summary>
        protected override Expression VisitParameter(ParameterExpression node)
        {
            // In the example above, the parameter v of type string becomes (string)v over an
            // object parameter.
            if (node.Name == internalParameter.Name && node.Type == internalType)
            {
                return Expression.Convert(internalParameter, internalType);
            }

            return base.VisitParameter(node);
        }
    }
}
