/*
 * Fluent steps for configuring one property column after WithValue.
 * ISinglePropertyConfigurationWithValue is the hub, and most of its methods return it again.
 * FontColor, CellColor and ApplyTextTransformation lead to a step offering only When or Always,
 * ValidateOnImport leads to a step that needs WithMessage or WithDefaultMessage, and Validate
 * opens a list-validation builder. Each side step returns to the hub, so configuration can
 * continue in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.FluentInterface;

public interface ISinglePropertyConfigurationWithValueAndCellColor<T, TProperty> : IFluentInterface where T : class
{
    ISinglePropertyConfigurationWithValue<T, TProperty> When(Expression<Func<T, bool>> when);
    ISinglePropertyConfigurationWithValue<T, TProperty> Always();
}

public interface ISinglePropertyConfigurationWithValueAndFontColor<T, TProperty> : IFluentInterface where T : class
{
    ISinglePropertyConfigurationWithValue<T, TProperty> When(Expression<Func<T, bool>> when);
    ISinglePropertyConfigurationWithValue<T, TProperty> Always();
}

public interface ISinglePropertyConfigurationWithValueAndImportValidationExpression<T, TProperty> : IFluentInterface where T : class
{
    ISinglePropertyConfigurationWithValue<T, TProperty> WithMessage(Expression<Func<TProperty, string>> validationMessageExpression);
    ISinglePropertyConfigurationWithValue<T, TProperty> WithDefaultMessage();
}

public interface ISinglePropertyConfigurationWithValueAndTextTransformation<T, TProperty> : IFluentInterface where T : class
{
    /// <summary>
    /// This condition also receives a sequence of items alongside the current one, unlike the
    /// colour conditions, which see only the item.
    /// </summary>
    ISinglePropertyConfigurationWithValue<T, TProperty> When(Expression<Func<T, IEnumerable<T>, bool>> whenExpression);
    ISinglePropertyConfigurationWithValue<T, TProperty> Always();
}

public interface ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> where T : class
{
    /// <summary>
    /// The With methods take Func&lt;string&gt; rather than strings, so the texts come from
    /// invoking the delegates; they chain on this step, and only FromList or
    /// FromListWithValidationValuesConfiguration lead back to the hub.
    /// </summary>
    ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithInputMessageTitle(Func<string> inputMessageTitle);
    ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithInputMessage(Func<string> inputMessage);
    ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithErrorTitle(Func<string> errorTitle);
    ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithErrorMessage(Func<string> errorMessage);
    ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithErrorStyle(ValidationErrorStyle errorStyle);
    ISinglePropertyConfigurationWithValue<T, TProperty> FromList(Func<IEnumerable<TProperty>> valuesExpression, string valuesExternalSheetName = null);
    /// <summary>
    /// Unlike FromList, no value source is passed here, only the optional sheet name.
    /// </summary>
    ISinglePropertyConfigurationWithValue<T, TProperty> FromListWithValidationValuesConfiguration(string valuesExternalSheetName = null);
}

public interface ISinglePropertyConfigurationWithValue<T, TProperty> : IFluentInterface where T : class
{
    ISinglePropertyConfigurationWithValue<T, TProperty> ColumnHeaderText(Expression<Func<string, string>> columnHeaderText);
    ISinglePropertyConfigurationWithValueAndTextTransformation<T, TProperty> ApplyTextTransformation(TextTransformationType textTransformationType);
    ISinglePropertyConfigurationWithValueAndFontColor<T, TProperty> FontColor(Color color);
    ISinglePropertyConfigurationWithValueAndCellColor<T, TProperty> CellColor(Color color);
    ISinglePropertyConfigurationWithValue<T, TProperty> WrapText(bool wrapText);
    ISinglePropertyConfigurationWithValue<T, TProperty> AutoFit(bool autoFit);
    ISinglePropertyConfigurationWithValue<T, TProperty> Width(int pixels);
    /// <summary>
    /// The format is chosen by an expression over a DateTimeFormatInfo, for example fi =&gt;
    /// fi.ShortDatePattern.
    /// </summary>
    ISinglePropertyConfigurationWithValue<T, TProperty> DateTimeFormat(Expression<Func<DateTimeFormatInfo, string>> format);
    ISinglePropertyConfigurationWithValue<T, TProperty> NumberFormat(string format);
    ISinglePropertyConfigurationWithValue<T, TProperty> EmptyWhen(Expression<Func<T, bool>> emptyWhen);
    ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> Validate();
    /// <summary>
    /// The predicate takes the typed property value, and a message step must follow.
    /// </summary>
    ISinglePropertyConfigurationWithValueAndImportValidationExpression<T, TProperty> ValidateOnImport(Expression<Func<TProperty, bool>> validationExpression);
    ISinglePropertyConfigurationWithValue<T, TProperty> DefaultValueOnImport(TProperty defaultValue);
}
