/*
 * Implements the fluent stages for configuring one value column. Each stage wraps the same
 * ImportExportConfiguration<T> and SingleValuePropertyConfiguration<T>. Plain setters write to the
 * property configuration and return the same stage. Color and import-validation calls move to a
 * short intermediate stage; it stores its captured data only when the chain is completed, then
 * hands back a new base stage over the same property configuration.
 */
using System;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

namespace Priberex.ImportExport.Core.Internals;

/// <summary>
/// Base stage: every setter writes straight into propertyConfiguration, so repeated calls overwrite
/// earlier values.
/// </summary>
internal class SinglePropertyConfigurationWithValue<T, TProperty> : ISinglePropertyConfigurationWithValue<T, TProperty>
    where T : class, new()
{
    /// <summary>
    /// Passed on unchanged to each child stage so that chains can return to this stage type.
    /// </summary>
    private readonly ImportExportConfiguration<T> configuration;
    private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;

    public SinglePropertyConfigurationWithValue(ImportExportConfiguration<T> configuration,
        SingleValuePropertyConfiguration<T> propertyConfiguration)
    {
        this.configuration = configuration;
        this.propertyConfiguration = propertyConfiguration;
    }

    /// <summary>
    /// The text function is compiled at configuration time and replaces any earlier one.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> ColumnHeaderText(
        Expression<Func<string, string>> columnHeaderText)
    {
        propertyConfiguration.ColumnHeaderText = columnHeaderText.Compile();

        return this;
    }

    /// <summary>
    /// Only creates the next stage; this method itself stores nothing.
    /// </summary>
    public ISinglePropertyConfigurationWithValueAndTextTransformation<T, TProperty> ApplyTextTransformation(
        TextTransformationType textTransformationType)
    {
        return new SinglePropertyConfigurationWithValueAndTextTransformation<T, TProperty>(configuration,
            propertyConfiguration, textTransformationType);
    }

    /// <summary>
    /// The color is held by the next stage and stored only when When or Always is called.
    /// </summary>
    public ISinglePropertyConfigurationWithValueAndFontColor<T, TProperty> FontColor(Color color)
    {
        return new SinglePropertyConfigurationWithValueAndFontColor<T, TProperty>(configuration,
            propertyConfiguration, color);
    }

    public ISinglePropertyConfigurationWithValueAndCellColor<T, TProperty> CellColor(Color color)
    {
        return new SinglePropertyConfigurationWithValueAndCellColor<T, TProperty>(configuration,
            propertyConfiguration, color);
    }

    public ISinglePropertyConfigurationWithValue<T, TProperty> WrapText(bool wrapText)
    {
        propertyConfiguration.WrapText = wrapText;

        return this;
    }

    public ISinglePropertyConfigurationWithValue<T, TProperty> AutoFit(bool autoFit)
    {
        propertyConfiguration.AutoFit = autoFit;

        return this;
    }

    public ISinglePropertyConfigurationWithValue<T, TProperty> Width(int pixels)
    {
        propertyConfiguration.Width = pixels;

        return this;
    }

    /// <summary>
    /// The format function takes the culture's DateTimeFormatInfo and returns a format string, for
    /// example f =&gt; f.ShortDatePattern.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> DateTimeFormat(
        Expression<Func<System.Globalization.DateTimeFormatInfo, string>> format)
    {
        // Both the nullable and non-nullable DateTime types pass; any other type throws before
        // anything is stored.
        if (propertyConfiguration.PropertyType != typeof(DateTime)
            && propertyConfiguration.PropertyType != typeof(DateTime?))
        {
            throw new Exception();
        }

        // Compiled here, so any error in the expression shows up when the column is configured.
        propertyConfiguration.DateTimeFormat = format.Compile();

        return this;
    }

    public ISinglePropertyConfigurationWithValue<T, TProperty> NumberFormat(string format)
    {
        propertyConfiguration.NumberFormat = format;

        return this;
    }

    /// <summary>
    /// The predicate is evaluated per item of T, not per cell value.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> EmptyWhen(Expression<Func<T, bool>> emptyWhen)
    {
        propertyConfiguration.EmptyWhen = emptyWhen.Compile();

        return this;
    }

    /// <summary>
    /// Opens a validation stage over the same property configuration.
    /// </summary>
    public ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> Validate()
    {
        return new SinglePropertyConfigurationWithValueAndValidate<T, TProperty>(configuration, propertyConfiguration);
    }

    /// <summary>
    /// The predicate is only carried forward; nothing is stored until WithDefaultMessage or
    /// WithMessage is called.
    /// </summary>
    public ISinglePropertyConfigurationWithValueAndImportValidationExpression<T, TProperty> ValidateOnImport(
        Expression<Func<TProperty, bool>> validationExpression)
    {
        return new SinglePropertyConfigurationWithValueAndImportValidationExpression<T, TProperty>(configuration,
            propertyConfiguration, validationExpression);
    }

    /// <summary>
    /// Stores the value as given, and a later call replaces it.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> DefaultValueOnImport(TProperty defaultValue)
    {
        propertyConfiguration.DefaultValueOnImport = defaultValue;

        return this;
    }
}

/// <summary>
/// Captures one color and turns it into a cell color rule once a condition is given.
/// </summary>
internal class SinglePropertyConfigurationWithValueAndCellColor<T, TProperty> :
    ISinglePropertyConfigurationWithValueAndCellColor<T, TProperty>
    where T : class, new()
{
    private readonly ImportExportConfiguration<T> configuration;
    private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;
    private readonly Color color;

    public SinglePropertyConfigurationWithValueAndCellColor(ImportExportConfiguration<T> configuration,
        SingleValuePropertyConfiguration<T> propertyConfiguration,
        Color color)
    {
        this.configuration = configuration;
        this.color = color;
        this.propertyConfiguration = propertyConfiguration;
    }

    /// <summary>
    /// Adds a rule instead of replacing one, so several cell colors with different conditions can
    /// build up on one column.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> When(Expression<Func<T, bool>> whenExpression)
    {
        propertyConfiguration.AddCellColorTransformation(new ColorTransformation<T>(color, whenExpression));

        return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
    }

    /// <summary>
    /// Uses a predicate that always returns true, so the color applies to every row.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> Always()
    {
        propertyConfiguration.AddCellColorTransformation(
            new ColorTransformation<T>(color, _ => true));

        return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
    }
}

/// <summary>
/// Same flow as the cell color stage, but the rules are added to the font color list.
/// </summary>
internal class SinglePropertyConfigurationWithValueAndFontColor<T, TProperty> :
    ISinglePropertyConfigurationWithValueAndFontColor<T, TProperty>
    where T : class, new()
{
    private readonly ImportExportConfiguration<T> configuration;
    private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;
    private readonly Color color;

    public SinglePropertyConfigurationWithValueAndFontColor(ImportExportConfiguration<T> configuration,
        SingleValuePropertyConfiguration<T> propertyConfiguration,
        Color color)
    {
        this.configuration = configuration;
        this.color = color;
        this.propertyConfiguration = propertyConfiguration;
    }

    /// <summary>
    /// Adds a font color rule paired with the given condition and returns to the base stage.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> When(Expression<Func<T, bool>> whenExpression)
    {
        propertyConfiguration.AddFontColorTransformation(new ColorTransformation<T>(color, whenExpression));

        return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
    }

    public ISinglePropertyConfigurationWithValue<T, TProperty> Always()
    {
        propertyConfiguration.AddFontColorTransformation(new ColorTransformation<T>(color, _ => true));

        return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
    }
}

/// <summary>
/// Holds the import predicate until a message is chosen.
/// </summary>
internal class SinglePropertyConfigurationWithValueAndImportValidationExpression<T, TProperty> :
    ISinglePropertyConfigurationWithValueAndImportValidationExpression<T, TProperty>
    where T : class, new()
{
    private readonly ImportExportConfiguration<T> configuration;
    private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;
    /// <summary>
    /// Typed on TProperty, so it is converted to take an object parameter when it is stored.
    /// </summary>
    private readonly Expression<Func<TProperty, bool>> validationExpression;

    public SinglePropertyConfigurationWithValueAndImportValidationExpression(
        ImportExportConfiguration<T> configuration,
        SingleValuePropertyConfiguration<T> propertyConfiguration,
        Expression<Func<TProperty, bool>> validationExpression)
    {
        this.configuration = configuration;
        this.propertyConfiguration = propertyConfiguration;
        this.validationExpression = validationExpression;
    }

    /// <summary>
    /// Both the predicate and a message that ignores its argument are stored together.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> WithDefaultMessage()
    {
        propertyConfiguration.PropertyImportValidation =
            validationExpression.ConvertExpressionParameterToObject<TProperty, bool>();
        // A fixed message string, returned whatever the value is.
        propertyConfiguration.PropertyValidationMessage = _ => "Errore di validazione";

        return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
    }

    /// <summary>
    /// The message is built from the value that failed validation, after the same object-parameter
    /// conversion as the predicate.
    /// </summary>
    public ISinglePropertyConfigurationWithValue<T, TProperty> WithMessage(
        Expression<Func<TProperty, string>> validationMessageExpression)
    {
        propertyConfiguration.PropertyImportValidation =
            validationExpression.ConvertExpressionParameterToObject<TProperty, bool>();
        propertyConfiguration.PropertyValidationMessage =
            validationMessageExpression.ConvertExpressionParameterToObject<TProperty, string>();

        return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
    }
}
