/*
 * Builds and stores the column configurations for properties read from the items of a collection
 * on T, and returns their header texts and per-item values. One
 * MultiplePropertiesPropertyConfiguration<T> owns the list of
 * IMultipleValuesPropertyConfiguration<T> entries, and every fluent stage class below keeps a
 * reference to that same instance. The normal chain is WithCollection.UseProperty, then
 * WithName.WithValues, which builds and appends an entry and returns the Configured stage. From
 * there, And returns to the collection stage so another property can be added. The overridable
 * chain does not add entries: it removes entries by property name or changes the header text of an
 * existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

namespace Priberex.ImportExport.Core.Internals;

/// <summary>
/// Owns the list of collection-property columns for T; the fluent stage objects below mutate it
/// through its internal methods.
/// </summary>
internal class MultiplePropertiesPropertyConfiguration<T> : IMultiplePropertiesPropertyConfiguration<T>
    where T : class, new()
{
    /// <summary>
    /// Reads the field on each access, so it reflects the list that RemoveMultipleValueProperty
    /// last put in place; an enumerable taken earlier keeps pointing at the old list.
    /// </summary>
    public IEnumerable<IMultipleValuesPropertyConfiguration<T>> PropertyConfigurations =>
        multipleValuesPropertyConfigurations;

    /// <summary>
    /// Not readonly, because RemoveMultipleValueProperty swaps in a new list instead of removing
    /// items in place.
    /// </summary>
    private IList<IMultipleValuesPropertyConfiguration<T>> multipleValuesPropertyConfigurations =
        new List<IMultipleValuesPropertyConfiguration<T>>();

    /// <summary>
    /// Lazy iterator: nothing runs until the caller enumerates, and the exclusions are checked at
    /// that moment. Headers come out in list order, which is the order the entries were added.
    /// </summary>
    public IEnumerable<string> GetColumnHeaderTexts(IImportExportConfiguration<T> configuration,
        IExcludedColumnsConfiguration<T> excludedColumnsConfiguration, ILocalizationHelper localizationHelper)
    {
        foreach (var propertyConfiguration in PropertyConfigurations)
        {
            var propertyName = propertyConfiguration.PropertyName;

            // Exclusion is by property name alone, so an excluded name hides every entry that
            // carries that name.
            if (excludedColumnsConfiguration.ExcludedCollectionColumnsNames.Contains(propertyName))
            {
                continue;
            }

            // The header text comes from the configuration's resolver and convention, not from
            // this class; ColumnHeaderText set on an entry is available to that resolver through
            // propertyConfiguration.
            yield return configuration.ColumnHeaderTextResolver.GetColumnHeaderText(propertyConfiguration,
                configuration.ColumnHeaderTextConvention, localizationHelper);
        }
    }

    /// <summary>
    /// Yields one inner sequence per entry, in list order, with no exclusion check. For example,
    /// entries for Name and Price on an item with three children give two sequences of three values
    /// each.
    /// </summary>
    public IEnumerable<IEnumerable<PropertyValue>> GetValues(T item)
    {
        foreach (var multipleValuesPropertyConfiguration in PropertyConfigurations)
        {
            yield return multipleValuesPropertyConfiguration.GetValues(item);
        }
    }

    /// <summary>
    /// Only the member name is taken from the expression, so TCollection plays no part in matching,
    /// and every entry with that name is removed.
    /// </summary>
    internal void RemoveMultipleValueProperty<TCollection, TProperty>(
        Expression<Func<TCollection, TProperty>> property)
    {
        var propertyName = ExpressionsUtilities.GetPropertyName(property);
        // Except returns distinct elements, so besides dropping the matching entries it also
        // collapses any entry object that appears twice into a single copy.
        multipleValuesPropertyConfigurations =
            new List<IMultipleValuesPropertyConfiguration<T>>(
                multipleValuesPropertyConfigurations.Except(
                    multipleValuesPropertyConfigurations.Where(p => p.PropertyName == propertyName)));
    }

    /// <summary>
    /// Appends at the end, which fixes the column position of the new entry relative to earlier
    /// ones.
    /// </summary>
    internal void AddMultipleValuesPropertyConfiguration(
        IMultipleValuesPropertyConfiguration<T> multipleValuesPropertyConfiguration)
    {
        multipleValuesPropertyConfigurations.Add(multipleValuesPropertyConfiguration);
    }

    /// <summary>
    /// Updates only the first entry with a matching name, and only when it is a
    /// MultipleValuesPropertyConfiguration&lt;T&gt;; in every other case the call does nothing.
    /// </summary>
    internal void SetMultipleValuePropertyColumnHeaderText<TCollection, TProperty>(
        Expression<Func<TCollection, TProperty>> property, Expression<Func<string, string>> columnHeaderText)
    {
        var propertyName = ExpressionsUtilities.GetPropertyName(property);

        // A null result, or an entry of another implementing type, fails the pattern match and is
        // skipped.
        if (multipleValuesPropertyConfigurations.FirstOrDefault(p => p.PropertyName == propertyName) is
            MultipleValuesPropertyConfiguration<T> configuration)
        {
            // The expression is compiled once here, and the compiled delegate is stored on the
            // entry.
            configuration.ColumnHeaderText = columnHeaderText.Compile();
        }
    }
}

/// <summary>
/// Stage reached after WithValues. It remembers the collection selector and the property selector
/// so that header changes can target the entry just added.
/// </summary>
internal class MultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty> :
    IMultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty>
    where T : class, new()
    where TCollection : class
{
    private readonly MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration;
    private readonly Expression<Func<T, IEnumerable<TCollection>>> collection;
    private readonly Expression<Func<TCollection, TProperty>> property;

    internal MultiplePropertiesPropertyConfigurationConfigured(
        MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration,
        Expression<Func<T, IEnumerable<TCollection>>> collection,
        Expression<Func<TCollection, TProperty>> property)
    {
        this.multiplePropertiesPropertyConfiguration = multiplePropertiesPropertyConfiguration;
        this.collection = collection;
        this.property = property;
    }

    /// <summary>
    /// Returns to the collection stage with the same owner and collection selector, so the next
    /// UseProperty adds a column for the same collection.
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationWithCollection<T, TCollection> And()
    {
        return new MultiplePropertiesPropertyConfigurationWithCollection<T, TCollection>(
            multiplePropertiesPropertyConfiguration, collection);
    }

    /// <summary>
    /// Finds the entry by the property's name, so with duplicate names only the earliest matching
    /// entry changes.
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty> ColumnHeaderText(
        Expression<Func<string, string>> columnHeaderText)
    {
        multiplePropertiesPropertyConfiguration.SetMultipleValuePropertyColumnHeaderText(property, columnHeaderText);

        return this;
    }
}

/// <summary>
/// Same shape as the Configured stage but for the overridable path, which edits entries that
/// already exist instead of creating new ones.
/// </summary>
internal class MultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty> :
    IMultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty>
    where T : class, new()
    where TCollection : class
{
    private readonly MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration;
    private readonly Expression<Func<T, IEnumerable<TCollection>>> collection;
    private readonly Expression<Func<TCollection, TProperty>> property;

    public MultiplePropertiesPropertyConfigurationOverridable(
        MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration,
        Expression<Func<T, IEnumerable<TCollection>>> collection,
        Expression<Func<TCollection, TProperty>> property)
    {
        this.multiplePropertiesPropertyConfiguration = multiplePropertiesPropertyConfiguration;
        this.collection = collection;
        this.property = property;
    }

    /// <summary>
    /// Goes back to the overridable collection stage, so further overrides or exclusions apply to
    /// the same collection.
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection> And()
    {
        return new MultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection>(
            multiplePropertiesPropertyConfiguration, collection);
    }

    public IMultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty> ColumnHeaderText(
        Expression<Func<string, string>> columnHeaderText)
    {
        multiplePropertiesPropertyConfiguration.SetMultipleValuePropertyColumnHeaderText(property, columnHeaderText);

        return this;
    }
}

/// <summary>
/// Entry stage of the normal path; it holds only the owner and the collection selector until a
/// property is chosen.
/// </summary>
internal class MultiplePropertiesPropertyConfigurationWithCollection<T, TCollection> :
    IMultiplePropertiesPropertyConfigurationWithCollection<T, TCollection>
    where T : class, new()
    where TCollection : class
{
    private readonly MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration;
    private readonly Expression<Func<T, IEnumerable<TCollection>>> collection;

    internal MultiplePropertiesPropertyConfigurationWithCollection(
        MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration,
        Expression<Func<T, IEnumerable<TCollection>>> collection)
    {
        this.multiplePropertiesPropertyConfiguration = multiplePropertiesPropertyConfiguration;
        this.collection = collection;
    }

    /// <summary>
    /// Records the property selector only; nothing is added to the owner until WithValues is called
    /// on the returned stage.
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationWithName<T, TCollection, TProperty> UseProperty<TProperty>(
        Expression<Func<TCollection, TProperty>> propertyNameExpression)
    {
        return new MultiplePropertiesPropertyConfigurationWithName<T, TCollection, TProperty>(
            multiplePropertiesPropertyConfiguration, collection, propertyNameExpression);
    }
}

/// <summary>
/// Stage for adjusting existing collection columns: it can remove them or move on to override one.
/// </summary>
internal class MultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection> :
    IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection>
    where T : class, new()
    where TCollection : class
{
    private readonly MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration;
    private readonly Expression<Func<T, IEnumerable<TCollection>>> collection;

    internal MultiplePropertiesPropertyConfigurationWithCollectionOverridable(
        MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration,
        Expression<Func<T, IEnumerable<TCollection>>> collection)
    {
        this.multiplePropertiesPropertyConfiguration = multiplePropertiesPropertyConfiguration;
        this.collection = collection;
    }

    /// <summary>
    /// Removes immediately and returns the same stage, so several exclusions can be chained.
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection>
        ExcludeProperty<TProperty>(Expression<Func<TCollection, TProperty>> property)
    {
        multiplePropertiesPropertyConfiguration.RemoveMultipleValueProperty(property);

        return this;
    }

    /// <summary>
    /// Creates no entry; the returned stage can only change the header of an entry that already has
    /// this property's name.
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty> OverrideProperty<TProperty>(
        Expression<Func<TCollection, TProperty>> property)
    {
        return new MultiplePropertiesPropertyConfigurationOverridable<T, TCollection, TProperty>(
            multiplePropertiesPropertyConfiguration,
            collection,
            property);
    }
}

/// <summary>
/// Holds the collection and property selectors until the values selector arrives in WithValues.
/// </summary>
internal class MultiplePropertiesPropertyConfigurationWithName<T, TCollection, TProperty> :
    IMultiplePropertiesPropertyConfigurationWithName<T, TCollection, TProperty>
    where T : class, new()
    where TCollection : class
{
    private readonly MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration;
    private readonly Expression<Func<T, IEnumerable<TCollection>>> collection;
    private readonly Expression<Func<TCollection, TProperty>> property;

    internal MultiplePropertiesPropertyConfigurationWithName(
        MultiplePropertiesPropertyConfiguration<T> multiplePropertiesPropertyConfiguration,
        Expression<Func<T, IEnumerable<TCollection>>> collection,
        Expression<Func<TCollection, TProperty>> property)
    {
        this.multiplePropertiesPropertyConfiguration = multiplePropertiesPropertyConfiguration;
        this.collection = collection;
        this.property = property;
    }

    /// <summary>
    /// The values expression receives the whole child collection and returns one value per element
    /// it chooses, for example children =&gt; children.Select(c =&gt; c.Price).
    /// </summary>
    public IMultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty> WithValues(
        Expression<Func<IEnumerable<TCollection>, IEnumerable<TProperty>>> valuesExpression)
    {
        // Builds a MultipleValuesPropertyConfiguration<T> that carries the property's name and
        // type and a compiled function from T to its values.
        var singleMultipleValuesPropertyConfiguration = PropertyConfigurationBuilder
            .BuildProperty(property, collection, valuesExpression);

        // The entry is added to the shared list before the Configured stage is returned, so a
        // later ColumnHeaderText call can find it by name.
        multiplePropertiesPropertyConfiguration
            .AddMultipleValuesPropertyConfiguration(singleMultipleValuesPropertyConfiguration);

        return new MultiplePropertiesPropertyConfigurationConfigured<T, TCollection, TProperty>(
            multiplePropertiesPropertyConfiguration, collection, property);
    }
}
