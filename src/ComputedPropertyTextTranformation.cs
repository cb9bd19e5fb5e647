/*
 * Pairs a text transformation type with a condition that is compiled once in the constructor, so
 * When can be called repeatedly without recompiling the expression tree.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core;

public class ComputedPropertyTextTranformation<T> : TextTransformationBase<T> where T : class
{
    public Func<T, IEnumerable<T>, object, bool> When { get; private set; }
    public ComputedPropertyTextTranformation(TextTransformationType textTransformationType, Expression<Func<T, IEnumerable<T>, object, bool>> when) : base(textTransformationType)
    {
        When = when.Compile();
    }
}
