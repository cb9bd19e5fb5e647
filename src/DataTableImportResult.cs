/*
 * Extends the base import result with the imported data as a DataTable.
 */
using System;
using System.Data;

namespace Priberex.ImportExport.Core;

public record DataTableImportResult(bool Success, Exception FatalError, DataTable ImportedTable) : ImportResult(Success, FatalError);
