/*
 * Pairs an imported item with its source row number and a string-keyed set of extra column values.
 */
using System.Collections.Generic;

namespace Priberex.ImportExport.Core;

public record ImportedItem<T>(T Item, int RowNumber, IDictionary<string, string> ExtraColumns) where T : class, new();
