/*
 * Acts as the sub-builder for excluding properties of a collection's element type. Each
 * ExcludeProperty adds the property name to the parent's collection list, and
 * EndCollectionExclusion returns to the parent.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ExcludedColumnsInCollection<T, TCollection> : IExcludedColumnsInCollection<T, TCollection>
    where T : class
    where TCollection : class
    {
        private readonly ExcludedColumnsConfiguration<T> configuration;
        /// <summary>
        /// Kept only to pass on to the next builder; the names that are added do not record it.
        /// </summary>
        private readonly Expression<Func<T, IEnumerable<TCollection>>> collection;

        internal ExcludedColumnsInCollection(ExcludedColumnsConfiguration<T> configuration, Expression<Func<T, IEnumerable<TCollection>>> collection)
        {
            this.configuration = configuration;
            this.collection = collection;
        }

        public IExcludedColumnsInCollection<T, TCollection> ExcludeProperty<TProperty>(Expression<Func<TCollection, TProperty>> property)
        {
            var propertyInfo = property.GetPropertyInfo();
            configuration.AddCollectionColumnName(propertyInfo.Name);
            // Returns a fresh builder with the same parent and collection, which behaves like
            // returning this.
            return new ExcludedColumnsInCollection<T, TCollection>(configuration, collection);
        }

        public IExcludedColumnsConfiguration<T> EndCollectionExclusion()
        {
            // Returns the same parent instance, so further Exclude calls add to the same lists.
            return configuration;
        }
    }
}
