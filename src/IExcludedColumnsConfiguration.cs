using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Priberex.ImportExport.Core.FluentInterface;

namespace Priberex.ImportExport.Core
{
    /// <summary>
    /// Columns to leave out of a single export or import, together with exclusions inside
    /// collection properties.
    /// </summary>
    public interface IExcludedColumnsConfiguration<T> where T : class
    {
        /// <summary>
        /// Gets the names of excluded properties set up with <see cref="Exclude{TProperty}"/>, <see cref="ForCollection{TCollection}"/>.
        /// </summary>
        IEnumerable<string> ExcludedColumnsNames { get; }

        /// <summary>
        /// Gets the names of columns for collections of excluded properties set up with <see cref="ForCollection{TCollection}"/>.
        /// The <see cref="ExcludedColumnsNames"/> gets the names of collections themselves.
        /// </summary>
        IEnumerable<string> ExcludedCollectionColumnsNames { get; }

        /// <summary>
        /// Excludes the <paramref name="property"/> from being exported and imported
        /// </summary>
        /// <typeparam name="TProperty">Type of the <paramref name="property"/></typeparam>
        /// <param name="property">Expression to the property to exclude</param>
        /// <returns>Self</returns>
        /// <remarks>
        /// Named parameters can exclude multiple properties e.g. <c>Exclude(x => x.Id, x => x.Parent);</c>
        /// or you can chain multiple <see cref="Exclude{TProperty}"/> together e.g. <c>Exclude(x => x.Id).Exclude(x => x.Parent);</c>.
        /// Both approaches are interchangeable and can be combined.
        /// </remarks>
        IExcludedColumnsConfiguration<T> Exclude<TProperty>(Expression<Func<T, TProperty>> property);

        /// <summary>
        /// Allows to perform exclusions on <typeparamref name="TCollection"/> properties of an exported class
        /// </summary>
        /// <typeparam name="TCollection">Type of a collection with properties to exclude</typeparam>
        /// <param name="collection">Expression to the collection of <typeparamref name="T"/></param>
        /// <returns><see cref="IExcludedColumnsInCollection{TOuter,TInner}"/> object to perform exclusions with</returns>
        IExcludedColumnsInCollection<T, TCollection> ForCollection<TCollection>(Expression<Func<T, IEnumerable<TCollection>>> collection)
            where TCollection : class;
    }
}
