using System.Collections.Generic;

namespace Priberex.ImportExport.Core;

/// <summary>
/// A row the import could not take: the item as far as it was read, its row number and the
/// messages that say why.
/// </summary>
public record SkippedItem<T>(T Item, int RowNumber, IEnumerable<string> Messages) where T : class, new();
