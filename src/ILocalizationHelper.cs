/*
 * Key-based string lookup scoped by a type argument.
 */
namespace Priberex.ImportExport.Core;

public interface ILocalizationHelper
{
    string GetStringIfExists<T>(string key) where T : class, new();
}
