using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Priberex.ImportExport.Core;

/// <summary>
/// Applies a text transformation only where When holds for the item and the whole list; the
/// predicate is compiled once here.
/// </summary>
public class TextTransformation<T> : TextTransformationBase<T> where T : class
{
    public Func<T, IEnumerable<T>, bool> When { get; private set; }

    public TextTransformation(TextTransformationType textTransformationType, Expression<Func<T, IEnumerable<T>, bool>> when) : base(textTransformationType)
    {
        When = when.Compile();
    }
}
