/*
 * Immutable export outcome holding a success flag, the file name, the file bytes and any error.
 */
using System;

namespace Priberex.ImportExport.Core;

public record ExportResult(bool Success, string FileName, byte[] FileBinary, Exception Error);
