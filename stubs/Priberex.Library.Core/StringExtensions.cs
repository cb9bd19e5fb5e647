// Stand-in for the maker's shared library Priberex.Library.Core, which no registry serves: only the
// string helpers that Priberex.ImportExport.Core calls.
using System.Text.RegularExpressions;

namespace Priberex.Library.Core;

public static class StringExtensions
{
    /// <summary>
    /// Puts a space where a word starts inside a compound name: "FirstName" gives "First Name".
    /// </summary>
    public static string AddSpaceBetweenWords(this string value)
    {
        return value == null ? null : Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
    }

    /// <summary>
    /// Returns the fallback when the value is null, empty or only white space.
    /// </summary>
    public static string CoalesceIfNullOrWhiteSpace(this string value, string fallback)
    {
        return string.IsNullOrWhiteSpace(value) ? fallback : value;
    }
}
