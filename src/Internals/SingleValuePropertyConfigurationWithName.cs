/*
 * First fluent step for a single-value column, which builds the property configuration from the
 * member expression. ValidateOnImport may be called before WithValue, because it returns this same
 * step. The column is registered with the configuration only when WithValue is called. A chain
 * that never calls WithValue adds no column.
 */
using System;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class SingleValuePropertyConfigurationWithName<T, TProperty> : ISingleValuePropertyConfigurationWithName<T, TProperty>
        where T : class, new()
    {
        private readonly ImportExportConfiguration<T> configuration;
        private readonly SingleValuePropertyConfiguration<T> propertyConfiguration;

        public SingleValuePropertyConfigurationWithName(
            ImportExportConfiguration<T> configuration,
            Expression<Func<T, TProperty>> property)
        {
            this.configuration = configuration;
            this.propertyConfiguration = PropertyConfigurationBuilder.BuildProperty(property);
        }

        public ISinglePropertyConfigurationWithValue<T, TProperty> WithValue(
            Expression<Func<T, TProperty>> valueExpression)
        {
            // The typed getter is rewritten to return object and compiled once here. The compiled
            // delegate is then called for every exported item.
            propertyConfiguration.PropertyValue = valueExpression
                .ConvertExpressionReturnTypeToObject()
                .Compile();

            // Registration happens here, after the value getter is set, so the configuration never
            // holds a column without one.
            configuration.AddProperty(propertyConfiguration);
            
            return new SinglePropertyConfigurationWithValue<T, TProperty>(configuration, propertyConfiguration);
        }

        public ISingleValuePropertyConfigurationWithName<T, TProperty> ValidateOnImport(
            Expression<Func<TProperty, bool>> validationExpression)
        {
            // The parameter is converted to object so the validation fits the untyped
            // Expression<Func<object, bool>> that the import setter receives.
            propertyConfiguration.PropertyImportValidation = validationExpression.ConvertExpressionParameterToObject();
            return this;
        }
        
        Type IFluentInterface.GetType() => GetType();
    }
}
