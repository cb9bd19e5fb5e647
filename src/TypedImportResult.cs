/*
 * Import outcome that adds the imported and skipped items, typed by T, to the base result's
 * success flag and fatal error.
 */
using System.Collections.Generic;
using System;

namespace Priberex.ImportExport.Core
{
    public record TypedImportResult<T>(
        bool Success, 
        Exception? FatalError,
        IEnumerable<ImportedItem<T>> ImportedItems, 
        IEnumerable<SkippedItem<T>> SkippedItems
    ) : ImportResult(Success, FatalError)
    where T : class, new();
}
