/*
 * Builds an import/export configuration for T by reflection while a derived configuration is being
 * constructed. Public instance properties of T become columns, and other classes are flattened
 * into dotted paths. An enumerable property becomes a collection whose item members are added as
 * columns. Discovery runs in the base constructor, so a derived constructor can then exclude or
 * override what was found. The generic configuration types for a collection are built and invoked
 * through reflection, because the item type is known only at run time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.ImportExport.Core.Internals;

namespace Priberex.ImportExport.Core;

public abstract class ConventionBasedImportExportConfiguration<T> : ImportExportConfiguration<T> where T : class, new()
{
    protected ConventionBasedImportExportConfiguration()
    {
        // These calls run before any derived constructor body, so the default name and the
        // discovered properties already exist when a subclass calls ExcludeProperty or
        // OverrideProperty.
        HasDefaultName();
        SearchAndAddProperties();
    }

    /// <summary>
    /// Returns this, so exclusions can be chained in a derived constructor.
    /// </summary>
    public ConventionBasedImportExportConfiguration<T> ExcludeProperty<TProperty>(
        Expression<Func<T, TProperty>> property)
    {
        this.RemoveProperties(property);
        return this;
    }

    public ISinglePropertyConfigurationWithValue<T, TProperty> OverrideProperty<TProperty>(
        Expression<Func<T, TProperty>> property)
    {
        return FindProperty(property);
    }

    public ConventionBasedImportExportConfiguration<T> ExcludeCollection()
    {
        RemoveCollectionProperty();
        return this;
    }

    public IMultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection>
        OverrideCollection<TCollection>(
            Expression<Func<T, IEnumerable<TCollection>>> collection) where TCollection : class
    {
        // This throws when no collection configuration exists, for example when AddCollection
        // returned early because the items are not suitable classes and AddCollectionProperty
        // never ran.
        if (FindMultiplePropertiesPropertyConfiguration() is not MultiplePropertiesPropertyConfiguration<T> configuration)
            throw new NotSupportedException("Non è possibile modificare l'esportazione di una collection associata all'oggetto configurato perché non è stata configurata in precedenza");
        return new MultiplePropertiesPropertyConfigurationWithCollectionOverridable<T, TCollection>(configuration, collection);
    }

    private void SearchAndAddProperties()
    {
        // String and byte[] implement IEnumerable but are treated as single values; any other
        // enumerable property is registered as a collection when its items have columns to give.
        foreach (var prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            if (prop.PropertyType != typeof(string) && prop.PropertyType != typeof(byte[]) && prop.PropertyType.GetInterface(typeof(IEnumerable).FullName) != null)
                AddCollection(prop.PropertyType, prop.Name);
            else AddProperty(prop.PropertyType, prop.Name);
    }

    /// <summary>
    /// The enclosingTypes path check stops endless recursion on cycles, such as Person.Parent of
    /// type Person. It only tracks the current path, so a class reached through two sibling
    /// properties is flattened under each of them.
    /// </summary>
    private void AddProperty(Type propertyType, string propertyName, bool isNested = false, IEnumerable<Type> enclosingTypes = null)
    {
        // Value types, strings and byte arrays become columns; other classes are flattened
        // recursively, so Address.City yields the path "Address.City" marked as nested. A class
        // that is T or already encloses the property, and a collection, are not flattened.
        enclosingTypes ??= new[] { typeof(T) };
        // DateTime, enums and nullable values are value types, so each becomes a single column
        // rather than being flattened.
        if (propertyType.IsValueType || propertyType == typeof(string) || propertyType == typeof(byte[]))
        {
            var property = PropertyConfigurationBuilder.BuildProperty<T>(
                GetPropertyAccessLambdaExpression(typeof(T), propertyName),
                propertyName, isNested);

            AddProperty(property);
        }
        else if (propertyType.IsClass && propertyType.GetInterface(typeof(IEnumerable).FullName) == null && !enclosingTypes.Contains(propertyType))
            foreach (var prop in propertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                AddProperty(prop.PropertyType, $"{propertyName}.{prop.Name}", true, enclosingTypes.Append(propertyType));
    }

    private void AddCollection(Type propertyType, string propertyName)
    {
        //Collection is a public instance property or field
        var collectionModifier = GetPropertyAccessLambdaExpression(typeof(T), propertyName);

        // The item type is an array's element type, else the first generic argument, as in
        // List<Item>. Only items of a class that is no enumerable have members to use as columns, so
        // a collection of values, strings or collections is left out.
        var itemType = collectionModifier.ReturnType.IsArray ? collectionModifier.ReturnType.GetElementType() : collectionModifier.ReturnType.GenericTypeArguments.First();
        if (!itemType.IsClass || itemType.GetInterface(typeof(IEnumerable).FullName) != null) return;
        // The collection configuration takes Func<T, IEnumerable<TItem>>, whatever collection type
        // the property is declared with.
        var collectionSelector = Expression.Lambda(typeof(Func<,>).MakeGenericType(typeof(T), typeof(IEnumerable<>).MakeGenericType(itemType)),
            collectionModifier.Body, collectionModifier.Parameters);

        // AddCollectionProperty is reached only after the item type passes the check above, so a
        // skipped collection leaves no collection configuration behind.
        MultiplePropertiesPropertyConfiguration<T> configuration = AddCollectionProperty() as MultiplePropertiesPropertyConfiguration<T>;

        var configurationWithCollectionType =
            typeof(MultiplePropertiesPropertyConfigurationWithCollection<,>).MakeGenericType(
                typeof(T), itemType);

        var configurationUsePropertyMethod = configurationWithCollectionType.GetMethod
            ("UseProperty", BindingFlags.Public | BindingFlags.Instance);

        // The constructor is non-public and its generic argument is the runtime item type, so the
        // instance is created through Activator with NonPublic binding.
        var configurationObject = Activator.CreateInstance(configurationWithCollectionType, BindingFlags.Instance | BindingFlags.NonPublic,
            null, new object[] { configuration, collectionSelector }, CultureInfo.CurrentCulture);

        // Unlike AddProperty, item members that are classes or byte arrays are neither flattened
        // nor added; only value-type and string members become columns.
        foreach (var prop in itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            if (prop.PropertyType.IsValueType || prop.PropertyType == typeof(string))
            {
                //Collection property is public readable instance property or field
                var propertyAccessExpr = GetPropertyAccessLambdaExpression(itemType, prop.Name);
                // UseProperty is closed over the member type at run time and is given x =>
                // x.Member, typed on the item class.
                var configurationWithName =
                    configurationUsePropertyMethod.MakeGenericMethod(prop.PropertyType).Invoke(configurationObject,
                        new object[] { propertyAccessExpr });

                var withValuesMethod = configurationWithName.GetType().GetMethod("WithValues",
                    BindingFlags.Public | BindingFlags.Instance);

                // Together with the next two steps, this builds l => l.Select(x => x.Member). For
                // items of a Line class with a decimal Price, the result is a
                // Func<IEnumerable<Line>, IEnumerable<decimal>> that gives the values of one
                // column across the collection.
                var expressionParameter = Expression.Parameter(typeof(IEnumerable<>).MakeGenericType(itemType), "l");

                var enumerableSelect =
                    Expression.Call(typeof(Enumerable), "Select", new[] { itemType, prop.PropertyType },
                        expressionParameter, propertyAccessExpr);

                var enumerableSelectLambdaExpr = Expression.Lambda(enumerableSelect, expressionParameter);

                withValuesMethod.Invoke(configurationWithName, new object[] { enumerableSelectLambdaExpr });
            }
    }

    /// <summary>
    /// Each dotted segment becomes one member access, so "Address.City" on T yields x =&gt;
    /// x.Address.City. The lambda's ReturnType is the type of the last member, which AddCollection
    /// uses to find the item type. A segment that is neither a property nor a field makes
    /// Expression.PropertyOrField throw.
    /// </summary>
    private LambdaExpression GetPropertyAccessLambdaExpression(Type type, string propertyName)
    {
        var param = Expression.Parameter(type, "x");
        Expression property = param;
        var properties = propertyName.Split('.');
        foreach (var prop in properties) property = Expression.PropertyOrField(property, prop);
        return Expression.Lambda(property, param);
    }

    private LambdaExpression GetPropertyAccessToStringLambdaExpression(Type type, string propertyName)
    {
        var param = Expression.Parameter(type, "x");
        Expression property = param;
        var properties = propertyName.Split('.');
        foreach (var prop in properties) property = Expression.PropertyOrField(property, prop);

        var toStringMethod = typeof(object).GetMethod("ToString");
        property = Expression.Call(property, toStringMethod);
        return Expression.Lambda(property, param);
    }
}
