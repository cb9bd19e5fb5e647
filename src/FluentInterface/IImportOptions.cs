/*
 * Import-only settings: which sheet to read by index and whether blank rows are skipped.
 */
namespace Priberex.ImportExport.Core.FluentInterface;

public interface IImportOptions<T> : IFluentInterface where T : class
{
    IImportOptions<T> SheetIndex(int index);
    IImportOptions<T> SkipEmptyRows();
}
