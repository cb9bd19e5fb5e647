/*
 * Collects the names of properties to leave out. Top-level properties are added through Exclude,
 * and properties of collection elements through a ForCollection sub-builder. Both lists are
 * exposed as read-only sequences through explicit interface members.
 */
using Priberex.ImportExport.Core.FluentInterface;
using Priberex.Library.Core.Expressions;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ExcludedColumnsConfiguration<T> : IExcludedColumnsConfiguration<T>
    where T : class
    {
        /// <summary>
        /// The lists are implemented explicitly, so they can be read only through the interface.
        /// </summary>
        IEnumerable<string> IExcludedColumnsConfiguration<T>.ExcludedColumnsNames => excludedColumnsNames;
        IEnumerable<string> IExcludedColumnsConfiguration<T>.ExcludedCollectionColumnsNames => excludedCollectionColumnsNames;

        private readonly IList<string> excludedColumnsNames = new List<string>();
        private readonly IList<string> excludedCollectionColumnsNames = new List<string>();

        internal ExcludedColumnsConfiguration()
        {
        }

        public IExcludedColumnsConfiguration<T> Exclude<TProperty>(Expression<Func<T, TProperty>> property)
        {
            // GetPropertyInfo resolves the member that the expression selects; only its Name is
            // kept, and a repeated name is added again.
            var propertyInfo = property.GetPropertyInfo();
            excludedColumnsNames.Add(propertyInfo.Name);
            return this;
        }

        public IExcludedColumnsInCollection<T, TCollection> ForCollection<TCollection>(Expression<Func<T, IEnumerable<TCollection>>> collection)
        where TCollection : class =>
            new ExcludedColumnsInCollection<T, TCollection>(this, collection);

        /// <summary>
        /// The list does not record which collection a name came from, so names from different
        /// collections end up in one list.
        /// </summary>
        internal void AddCollectionColumnName(string columnName) => excludedCollectionColumnsNames.Add(columnName);
    }
}
