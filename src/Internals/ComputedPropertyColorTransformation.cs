/*
 * Pairs a colour with a predicate that sees both the item and the running computed value, compiled
 * once at construction.
 */
using System;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core.Internals
{
    internal class ComputedPropertyColorTransformation<T> : ColorTransformationBase<T>
    where T : class
    {
        public Func<T, object, bool> When { get; set; }

        public ComputedPropertyColorTransformation(Color color, Expression<Func<T, object, bool>> when)
        : base(color) => When = when.Compile();
    }
}
