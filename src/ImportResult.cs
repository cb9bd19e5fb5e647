/*
 * Abstract record holding an import's outcome: a success flag and a fatal exception.
 */
using System;

namespace Priberex.ImportExport.Core
{
  public abstract record ImportResult(bool Success, Exception FatalError);
}
