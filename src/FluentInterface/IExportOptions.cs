/*
 * Export-only settings: file name, header text styling, and a count of blank rows to add.
 */
namespace Priberex.ImportExport.Core.FluentInterface;

public interface IExportOptions<T> : IFluentInterface where T : class
{
    IExportOptions<T> FileName(string fileName);
    IExportOptions<T> ApplyTextTransformationToHeader(TextTransformationType textTransformationType);
    IExportOptions<T> AddEmptyRows(int numberOfRows);
}
