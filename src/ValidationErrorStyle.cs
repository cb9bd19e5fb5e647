/*
 * How a failed cell validation reacts; Stop is the default value 0.
 */
namespace Priberex.ImportExport.Core;

public enum ValidationErrorStyle
{
    Stop,
    Warning,
    Information
}
