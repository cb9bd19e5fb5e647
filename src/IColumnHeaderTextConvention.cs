/*
 * Interface for turning a property name into column header text.
 */
namespace Priberex.ImportExport.Core
{
    public interface IColumnHeaderTextConvention
    {
        string GetColumnHeaderText(string propertyName);
    }
}
