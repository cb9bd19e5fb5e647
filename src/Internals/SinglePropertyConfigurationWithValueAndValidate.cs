/*
 * Fluent step for setting up a cell validation on one property. The With methods store message
 * delegates on the shared property configuration and return this step for chaining. Those
 * delegates run again every time a value or definition is built, so their text can change between
 * exports. FromList and FromListWithValidationValuesConfiguration set the validation type to List
 * and end the step by returning the with-value builder. The first supplies its own values. The
 * second leaves the values to the validation values configuration passed at export time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;

namespace Priberex.ImportExport.Core.Internals
{
    internal class SinglePropertyConfigurationWithValueAndValidate<T, TProperty> : ISinglePropertyConfigurationWithValueAndValidate<T, TProperty>
        where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;
        private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;

        public SinglePropertyConfigurationWithValueAndValidate(
            ImportExportConfiguration<T> configuration,
            SingleValuePropertyConfiguration<T> propertyConfiguration)
        {
            this.configuration = configuration;
            this.propertyConfiguration = propertyConfiguration;
        }

        public ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithInputMessageTitle(
            Func<string> inputMessageTitle)
        {
            // The delegate is stored as given; its result is read only when a cell value or column
            // definition is built.
            propertyConfiguration.ValidationInputMessageTitle = inputMessageTitle;
            return this;
        }

        public ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithInputMessage(
            Func<string> inputMessage)
        {
            propertyConfiguration.ValidationInputMessage = inputMessage;
            return this;
        }

        public ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithErrorTitle(Func<string> errorTitle)
        {
            propertyConfiguration.ValidationErrorTitle = errorTitle;
            return this;
        }

        public ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithErrorMessage(
            Func<string> errorMessage)
        {
            propertyConfiguration.ValidationErrorMessage = errorMessage;
            return this;
        }

        public ISinglePropertyConfigurationWithValueAndValidate<T, TProperty> WithErrorStyle(
            ValidationErrorStyle errorStyle)
        {
            // Unlike the message settings, the style is a plain value fixed when configured.
            propertyConfiguration.ValidationErrorStyle = errorStyle;
            return this;
        }

        public ISinglePropertyConfigurationWithValue<T, TProperty> FromList(
            Func<IEnumerable<TProperty>> valuesExpression,
            string valuesExternalSheetName = null)
        {
            propertyConfiguration.ValidationType = ValidationType.List;
            // Typed values are boxed to objects lazily, each time the list is requested. A null
            // delegate, or one that returns null, leaves the list null. Building a cell then falls
            // back to the validation values configuration for this property name.
            propertyConfiguration.ListValidationValues = valuesExpression == null
                ? null
                : () => valuesExpression()?.Cast<object>();
            propertyConfiguration.ListValidationValuesExternalSheetName = valuesExternalSheetName;
            return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
        }

        public ISinglePropertyConfigurationWithValue<T, TProperty> FromListWithValidationValuesConfiguration(
            string valuesExternalSheetName = null)
        {
            // ListValidationValues is not touched here. It stays whatever it was, null unless
            // FromList set it before, so the values come from ValuesFor on the export's validation
            // values configuration.
            propertyConfiguration.ValidationType = ValidationType.List;
            propertyConfiguration.ListValidationValuesExternalSheetName = valuesExternalSheetName;

            return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
        }
    }
}
