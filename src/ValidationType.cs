/*
 * None takes the implicit value 0, while List is pinned to 3.
 */
namespace Priberex.ImportExport.Core;

public enum ValidationType
{
    None,
    List = 3
}
