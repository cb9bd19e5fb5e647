/*
 * Marker base for builder interfaces; the attributes hide it and its GetType from editor
 * completion lists.
 */
using System;
using System.ComponentModel;

namespace Priberex.ImportExport.Core;

[EditorBrowsable(EditorBrowsableState.Never)]
public interface IFluentInterface
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    Type GetType();
}
