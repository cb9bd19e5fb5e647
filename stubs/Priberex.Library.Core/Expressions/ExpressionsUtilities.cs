// Stand-in for the maker's shared library Priberex.Library.Core, which no registry serves: only the
// expression helpers that Priberex.ImportExport.Core calls.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Priberex.Library.Core.Expressions;

public static class ExpressionsUtilities
{
    /// <summary>
    /// Boxes the lambda's result to object.
    /// </summary>
    public static Expression<Func<T, object>> ConvertExpressionReturnTypeToObject<T, TResult>(this Expression<Func<T, TResult>> expression)
    {
        return Expression.Lambda<Func<T, object>>(Expression.Convert(expression.Body, typeof(object)), expression.Parameters);
    }

    public static Expression<Func<T1, T2, object>> ConvertExpressionReturnTypeToObject<T1, T2, TResult>(this Expression<Func<T1, T2, TResult>> expression)
    {
        return Expression.Lambda<Func<T1, T2, object>>(Expression.Convert(expression.Body, typeof(object)), expression.Parameters);
    }

    /// <summary>
    /// The last parameter becomes object and is cast back to its type inside the body.
    /// </summary>
    public static Expression<Func<object, TResult>> ConvertExpressionParameterToObject<TParam, TResult>(this Expression<Func<TParam, TResult>> expression)
    {
        return ReplaceLastParameter<Func<object, TResult>>(expression);
    }

    public static Expression<Func<T1, object, TResult>> ConvertExpressionParameterToObject<T1, T2, TResult>(this Expression<Func<T1, T2, TResult>> expression)
    {
        return ReplaceLastParameter<Func<T1, object, TResult>>(expression);
    }

    public static Expression<Func<T1, T2, object, TResult>> ConvertExpressionParameterToObject<T1, T2, T3, TResult>(this Expression<Func<T1, T2, T3, TResult>> expression)
    {
        return ReplaceLastParameter<Func<T1, T2, object, TResult>>(expression);
    }

    public static Expression<Action<T1, object>> ConvertExpressionParameterToObject<T1, T2>(this Expression<Action<T1, T2>> expression)
    {
        return ReplaceLastParameter<Action<T1, object>>(expression);
    }

    /// <summary>
    /// The PropertyInfo of the member that the lambda reads last, e.g. City for x =&gt; x.Address.City.
    /// </summary>
    public static PropertyInfo GetPropertyInfo<T, TProperty>(this Expression<Func<T, TProperty>> expression)
    {
        return GetMember(expression.Body).Member as PropertyInfo
               ?? throw new ArgumentException($"'{expression}' does not read a property.", nameof(expression));
    }

    /// <summary>
    /// The member path that the lambda reads: "Address.City" for x =&gt; x.Address.City.
    /// </summary>
    public static string GetPropertyName<T, TProperty>(Expression<Func<T, TProperty>> expression)
    {
        var names = new List<string>();
        for (Expression node = GetMember(expression.Body); node is MemberExpression member; node = StripConvert(member.Expression))
        {
            names.Insert(0, member.Member.Name);
        }

        return string.Join(".", names);
    }

    /// <summary>
    /// Applies the values selector to what the collection selector returns.
    /// </summary>
    public static Expression<Func<T, IEnumerable<TProperty>>> CombineCollectionSelectorWithPropertySelector<T, TCollection, TProperty>(
        Expression<Func<T, IEnumerable<TCollection>>> collectionSelector,
        Expression<Func<IEnumerable<TCollection>, IEnumerable<TProperty>>> propertySelector)
    {
        var body = new ParameterReplacer(propertySelector.Parameters[0], collectionSelector.Body).Visit(propertySelector.Body);
        return Expression.Lambda<Func<T, IEnumerable<TProperty>>>(body, collectionSelector.Parameters);
    }

    /// <summary>
    /// Turns x =&gt; x.A.B into (x, v) =&gt; x.A.B = v.
    /// </summary>
    public static Expression<Action<T, TProperty>> GetPropertySetterExpressionFromPropertyGetterExpression<T, TProperty>(Expression<Func<T, TProperty>> expression)
    {
        var member = GetMember(expression.Body);
        var value = Expression.Parameter(typeof(TProperty), "v");
        Expression assigned = member.Type == typeof(TProperty) ? value : Expression.Convert(value, member.Type);
        return Expression.Lambda<Action<T, TProperty>>(Expression.Assign(member, assigned), expression.Parameters[0], value);
    }

    private static MemberExpression GetMember(Expression body)
    {
        return StripConvert(body) as MemberExpression
               ?? throw new ArgumentException($"'{body}' is not a member access.", nameof(body));
    }

    private static Expression StripConvert(Expression node)
    {
        while (node is UnaryExpression { NodeType: ExpressionType.Convert or ExpressionType.ConvertChecked } unary)
        {
            node = unary.Operand;
        }

        return node;
    }

    private static Expression<TDelegate> ReplaceLastParameter<TDelegate>(LambdaExpression expression)
    {
        var parameters = new List<ParameterExpression>(expression.Parameters);
        var last = parameters[^1];
        var replacement = Expression.Parameter(typeof(object), last.Name);
        parameters[^1] = replacement;
        var body = new ParameterReplacer(last, Expression.Convert(replacement, last.Type)).Visit(expression.Body);
        return Expression.Lambda<TDelegate>(body, parameters);
    }

    private class ParameterReplacer : ExpressionVisitor
    {
        private readonly ParameterExpression parameter;
        private readonly Expression replacement;

        public ParameterReplacer(ParameterExpression parameter, Expression replacement)
        {
            this.parameter = parameter;
            this.replacement = replacement;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            return node == parameter ? replacement : base.VisitParameter(node);
        }
    }
}
