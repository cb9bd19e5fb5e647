/*
 * Pairs a colour with a predicate over an item, compiled once at construction so each item is
 * tested without recompiling.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ColorTransformation<T> : ColorTransformationBase<T>
    where T : class
    {
        public Func<T, bool> When { get; set; }

        public ColorTransformation(Color color, Expression<Func<T, bool>> when)
        : base(color) => When = when.Compile();
    }
}
