/*
 * Sheet name and header localization switch, each returning the builder for chaining.
 */
namespace Priberex.ImportExport.Core.FluentInterface;

public interface IGlobalOptions<T> : IFluentInterface where T : class
{
    IGlobalOptions<T> SheetName(string sheetName);
    IGlobalOptions<T> LocalizeColumnHeaders();
}
