/*
 * Builds a default header by removing the dots from a property path, for example "Address.City"
 * becomes "AddressCity", and then passing the result to AddSpaceBetweenWords.
 */
using Priberex.Library.Core;

namespace Priberex.ImportExport.Core.Implementations
{
    internal class DefaultColumnHeaderTextConvention : IColumnHeaderTextConvention
    {
        public string GetColumnHeaderText(string propertyName)
        {
            return propertyName.Replace(".", string.Empty).AddSpaceBetweenWords();
        }
    }
}
