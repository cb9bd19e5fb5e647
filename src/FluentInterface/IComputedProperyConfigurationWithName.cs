/*
 * Fluent steps for a computed column. The return types fix the order: WithStartingComputedValue,
 * then WillComputeValue, then WithValue, after which the styling methods of
 * IComputedPropertyConfigurationWithValue can be chained. FontColor, CellColor and
 * ApplyTextTransformation each return a step that offers only When or Always, so a condition must
 * follow them before styling can continue.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface IComputedPropertyConfigurationWithName<T, TProperty> : IFluentInterface where T : class
{
    /// <summary>
    /// TValue is limited to value types, so the starting value is a plain value such as 0 or 0m.
    /// </summary>
    IComputedPropertyConfigurationWithStartingComputedValue<T, TProperty, TValue> WithStartingComputedValue<TValue>(TValue startingValue) where TValue : struct;
}

public interface IComputedPropertyConfigurationWithStartingComputedValue<T, TProperty, TValue> : IFluentInterface where T : class where TValue : struct
{
    /// <summary>
    /// The expression receives the row item and a TValue and yields a TValue; it is passed as an
    /// expression tree, not a compiled delegate.
    /// </summary>
    IComputedPropertyWithComputedValueFunction<T, TProperty, TValue> WillComputeValue(Expression<Func<T, TValue, TValue>> computedValue);
}

public interface IComputedPropertyConfigurationWithValueAndCellColor<T, TValue> : IFluentInterface where T : class where TValue : struct
{
    IComputedPropertyConfigurationWithValue<T, TValue> When(Expression<Func<T, TValue, bool>> when);
    IComputedPropertyConfigurationWithValue<T, TValue> Always();
}

public interface IComputedPropertyConfigurationWithValueAndFontColor<T, TValue> : IFluentInterface where T : class where TValue : struct
{
    IComputedPropertyConfigurationWithValue<T, TValue> When(Expression<Func<T, TValue, bool>> when);
    IComputedPropertyConfigurationWithValue<T, TValue> Always();
}

public interface IComputedPropertyConfigurationWithValueAndTextTransformation<T, TValue> : IFluentInterface where T : class where TValue : struct
{
    /// <summary>
    /// Unlike the colour conditions, this predicate also receives a sequence of items, so a
    /// transformation can depend on items other than the current one.
    /// </summary>
    IComputedPropertyConfigurationWithValue<T, TValue> When(Expression<Func<T, IEnumerable<T>, TValue, bool>> when);
    IComputedPropertyConfigurationWithValue<T, TValue> Always();
}

public interface IComputedPropertyConfigurationWithValue<T, TValue> : IFluentInterface where T : class where TValue : struct
{
    IComputedPropertyConfigurationWithValueAndTextTransformation<T, TValue> ApplyTextTransformation(TextTransformationType textTransformationType);
    /// <summary>
    /// The header delegate takes a string and returns the text to show.
    /// </summary>
    IComputedPropertyConfigurationWithValue<T, TValue> ColumnHeaderText(Expression<Func<string, string>> columnHeaderText);
    IComputedPropertyConfigurationWithValueAndFontColor<T, TValue> FontColor(Color color);
    IComputedPropertyConfigurationWithValueAndCellColor<T, TValue> CellColor(Color color);
    IComputedPropertyConfigurationWithValue<T, TValue> WrapText(bool wrapText);
    IComputedPropertyConfigurationWithValue<T, TValue> AutoFit(bool autoFit);
    IComputedPropertyConfigurationWithValue<T, TValue> Width(int pixels);
}

public interface IComputedPropertyWithComputedValueFunction<T, TProperty, TValue> : IFluentInterface where T : class where TValue : struct
{
    IComputedPropertyConfigurationWithValue<T, TValue> WithValue(Expression<Func<T, TValue, TValue>> value);
}
